using System;
using System.Collections;
using UnityEngine;

// NOTE: One piece of screen pollution (flake, confetti, leaf) on UIScreenPollution's holder; a swipe gives it an
// AnimationDirection and StartMoveCoroutine moves it away (that much each frame, against the direction's sign as
// UIScreenPollution computes it from start minus current) until it leaves the screen's rect, then it reports itself
// to the callback given to Init.
public class UIPollutionObject : MonoBehaviour
{
    private Action<UIPollutionObject> m_OnLeftScreen;
    private Rect m_Rect;
    private bool m_Moving;

    public Vector3 Diffrence { get; set; }

    public Vector3 AnimationDirection { get; set; }

    public Vector3 Position
    {
        get { return transform.localPosition; }
    }

    public void Init(Action<UIPollutionObject> onLeftScreen, Rect rect)
    {
        m_OnLeftScreen = onLeftScreen;
        m_Rect = rect;
    }

    public void StartMoveCoroutine()
    {
        if (!m_Moving)
        {
            StartCoroutine(MoveRoutine());
        }
    }

    private IEnumerator MoveRoutine()
    {
        if (AnimationDirection == Vector3.zero)
        {
            yield break;
        }
        m_Moving = true;
        while (Mathf.Abs(transform.localPosition.x) <= m_Rect.width * 0.5f && Mathf.Abs(transform.localPosition.y) <= m_Rect.height * 0.5f)
        {
            transform.localPosition -= AnimationDirection;
            yield return null;
        }
        m_Moving = false;
        if (m_OnLeftScreen != null)
        {
            m_OnLeftScreen(this);
        }
    }
}

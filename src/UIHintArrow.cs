using UnityEngine;

// NOTE: The tutorial arrow pointing at a button. ValidateActive shows it at its anchor while the hint's condition
// holds (hints enabled, hint not done yet) and hides it once the condition fails; ValidateDone marks the hint as done
// for good (HintTag state in Options) and says whether the arrow was showing, i.e. the click followed it.
public class UIHintArrow : UIComponent
{
    private const int STATE_DONE = 1;

    private RectTransform m_Anchor;
    private Vector2 m_Offset;

    public HintTag LatestTag { get; private set; }

    public bool ValidateActive(HintTag tag, bool condition, RectTransform anchor, float angle)
    {
        return ValidateActive(tag, condition, anchor, Vector2.zero, angle);
    }

    public bool ValidateActive(HintTag tag, bool condition, RectTransform anchor, Vector2 offset, float angle = 0f)
    {
        if (condition && UI.GetInstance().HintsEnabled && tag.GetState() != STATE_DONE && anchor != null)
        {
            LatestTag = tag;
            SetAnchor(anchor, offset, angle);
            return true;
        }
        if (LatestTag == tag && IsActive)
        {
            IsActive = false;
        }
        return false;
    }

    public bool ValidateDone(HintTag tag)
    {
        if (LatestTag != tag)
        {
            return false;
        }
        bool wasActive = IsActive;
        tag.SetState(STATE_DONE);
        LatestTag = default(HintTag);
        IsActive = false;
        return wasActive;
    }

    public void SetAnchor(RectTransform anchor, Vector2 offset, float angle)
    {
        m_Anchor = anchor;
        m_Offset = offset;
        transform.localRotation = Quaternion.Euler(0f, 0f, angle);
        FollowAnchor();
        IsActive = true;
    }

    private void Update()
    {
        FollowAnchor();
    }

    private void FollowAnchor()
    {
        if (m_Anchor != null)
        {
            transform.position = m_Anchor.position + (Vector3)m_Offset;
        }
    }
}

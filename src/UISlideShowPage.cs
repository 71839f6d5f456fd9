/*
 * Represents one slide-show page. Init sets its localized text key and loads an animated prefab
 * into the slot beside the text. SetAnimationEnabled then pauses or resumes that prefab's
 * Animator.
 */
using System.Collections;
using UnityEngine;

public class UISlideShowPage : UIComponent
{
    private RectTransform m_Parent;
    private LocalizedText m_Text;

    protected LocalizedText Text { get { return m_Text ?? (m_Text = Content.GetComponentInChildren<LocalizedText>(true)); } }

    private Animator m_SlideShowAnimator;

    public void Init(int index, SlideShowItem data)
    {
        Init(CanvasTag.SCREEN);
        Text.Key = data.TextId;
        StartCoroutine(LoadAnimationRoutine(data.PrefabId));
    }

    private IEnumerator LoadAnimationRoutine(string prefabId)
    {
        if (m_Parent == null)
        {
            // The slot is the first child of the text's parent, found once and cached.
            m_Parent = Text.transform.parent.GetChild(0).TryGetRectTransform();
        }
        for (int i = m_Parent.childCount - 1; i >= 0; i--)
        {
            Destroy(m_Parent.GetChild(i).gameObject);
        }
        // Destroy takes effect at frame end, so waiting lets the old children go before the new
        // clone is added.
        yield return new WaitForFixedUpdate();

        GameObject prefab = ResourceManager.GetInstance().GetPrefab("Prefabs/SlideShows/" + prefabId);
        GameObject clone = Instantiate(prefab);

        clone.transform.SetParent(m_Parent);
        clone.name = prefab.name;
        clone.transform.localScale = Vector2.one;
        // A zero size delta and anchored position fit the clone exactly to its anchors within the
        // slot.
        clone.transform.TryGetRectTransform().sizeDelta = Vector2.zero;
        clone.transform.TryGetRectTransform().anchoredPosition = Vector2.zero;
        m_SlideShowAnimator = clone.GetComponent<Animator>();
    }

    public void SetAnimationEnabled(bool enabled)
    {
        // Calls made before the load routine finishes find no Animator and are ignored.
        if (m_SlideShowAnimator != null)
        {
            m_SlideShowAnimator.enabled = enabled;
        }
    }
}

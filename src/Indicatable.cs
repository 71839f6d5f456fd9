/*
 * Base for entities that show a world-space indicator icon plus a sibling info panel. Init finds
 * the child UIIndicator, subscribes to its clicks and hides it, and must run before the other
 * members are used. SetIndicator shows or retags the indicator, with an optional timed FadeOut;
 * HideIndicator clears it; PauseIndicator and ResumeIndicator hide it temporarily and restore it.
 * A visible NEW indicator cannot be replaced and is not auto-faded on resume.
 */
using UnityEngine;
using TortaVia.Translator;
using UnityEngine.UI;

/**
 * Indicatable entity, is when the entity can trigger an indicator.
 */
public abstract class Indicatable : Effectable
{
    public const float SCALE_NORMAL = 1f;
    public const float SCALE_MEDIUM = 1.25f;
    public const float SCALE_LARGE = 1.75f;

    private UIIndicator m_Indicator;
    protected GameObject m_GroupInfo;
    private Text m_TextInfo;

    private bool m_IsPendingResume;

    private bool IsIndicatorClickable
    {
        get
        {
            return m_Indicator != null && m_Indicator.Clickable;
        }
        set
        {
            if(m_Indicator != null)
            {
                m_Indicator.Clickable = value;
            }
        }
    }

    public bool IsIndicatorActive
    {
        get
        {
            // activeInHierarchy makes this false while any parent is inactive, even if the
            // indicator object itself is active.
            return m_Indicator != null && m_Indicator.gameObject.activeInHierarchy;
        }
        private set
        {
            if(m_Indicator != null)
            {
                m_Indicator.gameObject.SetActive(value);
                // Only showing sets IsActive; hiding leaves it unchanged.
                if(value)
                {
                    m_Indicator.IsActive = true;
                }
            }
        }
    }

    public bool IsInfoActive
    {
        get
        {
            // There is no null check here, so this throws before Init has run.
            return m_GroupInfo.activeInHierarchy;
        }
        set
        {
            m_GroupInfo.SetActive(value);
        }
    }

    public IndicatorTag IndicatorTag
    {
        get;
        private set;
    }

    public override void Init(Entity entity)
    {
        base.Init(entity);

        m_Indicator = GetComponentInChildren<UIIndicator>(true);
        m_Indicator.Init(CanvasTag.WORLD, false, true);
        // Removing the handler before adding it keeps a single subscription if Init runs more than
        // once.
        m_Indicator.OnClickEvent -= OnClickEvent;
        m_Indicator.OnClickEvent += OnClickEvent;
        // The info group is taken as the second child of the indicator's parent, so the prefab
        // hierarchy must keep that order.
        m_GroupInfo = m_Indicator.transform.parent.GetChild(1).gameObject;
        m_TextInfo = m_GroupInfo.GetComponentInChildren<Text>(true);

        IsIndicatorActive = false;
        IndicatorTag = IndicatorTag.NONE;
    }

    private void OnClickEvent(int id)
    {
        // Only click id 0 reaches OnIndicatorClick; other ids are dropped.
        if(id == 0)
        {
            OnIndicatorClick(m_Indicator.Tag, m_Indicator.SubTag);
        }
    }

    /// <summary>
    /// Hook for subclasses; the base does nothing.
    /// </summary>
    public virtual void OnIndicatorClick(IndicatorTag indicatorTag, string subTag = null)
    {

    }

    public void SetIndicator(IndicatorTag indicatorTag, string subTag = null, bool clickable = true, float duration = 0)
    {
        // A visible NEW indicator blocks every change until it is hidden.
        if(IsIndicatorActive && m_Indicator.Tag == IndicatorTag.NEW)
        {
            return;
        }

        IndicatorTag = indicatorTag;

        SetIndicatorScale(indicatorTag.GetScale());
        if(IsIndicatorActive)
        {
            // Retagging a visible indicator keeps its clickable state and any FadeOut already
            // scheduled; clickable and duration are ignored on this path.
            m_Indicator.SetIndicator(indicatorTag, subTag);
        }
        else
        {
            IsIndicatorActive = true;
            m_Indicator.Clickable = clickable;
            m_Indicator.SetIndicator(indicatorTag, subTag);

            // A duration of 0 or less keeps the indicator up until it is hidden.
            if(duration > 0)
            {
                Invoke("FadeOut", duration);
            }
        }
    }

    public void SetIndicatorHeight(float height)
    {
        m_Indicator.TryGetRectTransform().localPosition = new Vector3(0, height, 0);
    }

    public void SetIndicatorScale(float scale)
    {
        m_Indicator.TryGetRectTransform().localScale = new Vector3(scale, scale, scale);
    }

    public void HideIndicator()
    {
        // Cancels every pending FadeOut, so an old timer cannot fire after this.
        CancelInvoke("FadeOut");
        IsIndicatorActive = false;
        IndicatorTag = IndicatorTag.NONE;
    }

    public bool HideIndicator(IndicatorTag tag)
    {
        // Hides only when the given tag is the current one, and reports whether it did.
        if(IndicatorTag == tag)
        {
            HideIndicator();
            return true;
        }
        return false;
    }

    public void PauseIndicator()
    {
        // Remembers visibility so that ResumeIndicator restores only what was showing.
        m_IsPendingResume = IsIndicatorActive;
        IsIndicatorActive = false;
    }

    public void ResumeIndicator()
    {
        if(m_IsPendingResume)
        {
            m_IsPendingResume = false;
            IsIndicatorActive = true;
        }

        // Any visible non-NEW indicator fades two seconds after this call, whether it was restored
        // or was never paused.
        if(IsIndicatorActive && m_Indicator.Tag != IndicatorTag.NEW)
        {
            Invoke("FadeOut", 2);
        }
    }

    public void SetInfoText(string text)
    {
        if(m_TextInfo != null)
        {
            m_TextInfo.text = text;
        }
    }

    private void FadeOut()
    {
        // The indicator's own FadeOut runs before HideIndicator deactivates it and resets the tag
        // to NONE.
        m_Indicator.FadeOut();
        HideIndicator();
    }
}

using System.Collections;
using UnityEngine;

// NOTE: The base of every UI fragment (HUD, menus, dialogs, widgets).
// Init sets the canvas, initialises every not yet initialised UIComponent below it (parents before children, each
// with its own active state), then shows the fragment (OnActiveStateChanged(true) → OnResume) or hides it without
// callbacks (deactivated at the end of the frame, so that the rest of the Init still finds its children). A
// component that nobody initialised and that has no UIComponent above it initialises itself on Start.
// IsActive is the shown state: setting it to another value calls OnActiveStateChanged, whose base (de)activates the
// GameObject and calls OnResume/OnPause; subclasses may delay the hide with a slide animation. A shown fragment
// enabled again with a parent (its own state unchanged) resumes as well, as Unity's OnEnable tells it. The slide and
// fade animations are played by code over ANIMATION_DURATION of unscaled time (an Animator on the object is not used
// for them) and end with OnAnimationEnd(name). Content is the child named "Content", else the object itself;
// CanvasGroup, Alpha and Clickable act on the Content's CanvasGroup.
[RequireComponent(typeof(RectTransform))]
public abstract class UIComponent : MonoBehaviour
{
    public const string ANIMATION_SLIDE_IN_LEFT = "SlideInLeft";
    public const string ANIMATION_SLIDE_OUT_LEFT = "SlideOutLeft";
    public const string ANIMATION_SLIDE_IN_RIGHT = "SlideInRight";
    public const string ANIMATION_SLIDE_OUT_RIGHT = "SlideOutRight";
    public const string ANIMATION_FADE_IN = "FadeIn";
    public const string ANIMATION_FADE_OUT = "FadeOut";

    private const string CONTENT_NAME = "Content";
    private const float ANIMATION_DURATION = 0.25f;

    public delegate void OnClickListener(int id);

    public event OnClickListener OnClickEvent;

    private bool m_IsActive = true;
    private bool m_Initialized;
    private bool m_Switching;
    private RectTransform m_Content;
    private CanvasGroup m_CanvasGroup;
    private Vector2 m_ContentOrigin;
    private Coroutine m_Animation;

    public CanvasTag Canvas { get; private set; }

    public bool IsActive
    {
        get { return m_IsActive && gameObject.activeSelf; }
        set
        {
            if (value == IsActive)
            {
                return;
            }
            m_IsActive = value;
            OnActiveStateChanged(value);
        }
    }

    public bool Clickable
    {
        get { return CanvasGroup.blocksRaycasts; }
        set { CanvasGroup.blocksRaycasts = value; }
    }

    public RectTransform Content
    {
        get
        {
            if (m_Content == null)
            {
                Transform content = transform.Find(CONTENT_NAME);
                m_Content = content != null ? content as RectTransform : transform as RectTransform;
                m_ContentOrigin = m_Content.anchoredPosition;
            }
            return m_Content;
        }
    }

    public CanvasGroup CanvasGroup
    {
        get { return m_CanvasGroup ?? (m_CanvasGroup = Content.gameObject.GetOrAddComponent<CanvasGroup>()); }
    }

    public float Alpha
    {
        get { return CanvasGroup.alpha; }
        set { CanvasGroup.alpha = value; }
    }

    public Vector3 Position
    {
        get { return transform.position; }
        set { transform.position = value; }
    }

    public bool IsVisbileScale
    {
        get { return transform.localScale != Vector3.zero; }
    }

    public string LatestAnimation { get; private set; }

    public ColorSet ColorSetPrimary
    {
        get { return ColorSet.FromColors("primary"); }
    }

    public ColorSet ColorSetSecondary
    {
        get { return ColorSet.FromColors("secondary"); }
    }

    public virtual void Awake()
    {
    }

    public virtual void Start()
    {
        if (m_Initialized)
        {
            return;
        }
        foreach (UIComponent component in GetComponentsInParent<UIComponent>(true))
        {
            if (component != this)
            {
                return;
            }
        }
        UnityEngine.Canvas canvas = GetComponentInParent<UnityEngine.Canvas>();
        Init(canvas != null && canvas.name == "CanvasWorld" ? CanvasTag.WORLD : CanvasTag.SCREEN);
    }

    public virtual void OnEnable()
    {
        if (m_Initialized && m_IsActive && !m_Switching)
        {
            OnResume();
        }
    }

    public virtual void OnDestroy()
    {
    }

    public virtual void Init(CanvasTag canvas, bool active = true)
    {
        Canvas = canvas;
        m_Initialized = true;

        foreach (UIComponent component in GetComponentsInChildren<UIComponent>(true))
        {
            if (component != null && !component.m_Initialized && component.gameObject != gameObject)
            {
                component.Init(canvas, component.gameObject.activeSelf);
            }
        }

        m_IsActive = active;
        if (active)
        {
            OnActiveStateChanged(true);
        }
        else if (gameObject.activeInHierarchy)
        {
            StartCoroutine(HideRoutine());
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public virtual void OnActiveStateChanged(bool active)
    {
        if (active && LatestAnimation == ANIMATION_FADE_OUT)
        {
            Alpha = 1f;
        }
        m_Switching = true;
        gameObject.SetActive(active);
        m_Switching = false;
        if (active)
        {
            OnResume();
        }
        else
        {
            OnPause();
        }
    }

    public virtual void OnResume()
    {
    }

    public virtual void OnPause()
    {
    }

    public virtual void OnClick(int id)
    {
        if (OnClickEvent != null)
        {
            OnClickEvent(id);
        }
    }

    public void RemoveAllListeners()
    {
        OnClickEvent = null;
    }

    public virtual void NotifyDataSetChanged()
    {
    }

    public void SetPosition(Element element, Vector3 offset)
    {
        transform.position = element.GetCenter() + offset;
    }

    public void FadeIn()
    {
        StartAnimation(ANIMATION_FADE_IN);
    }

    public void FadeOut()
    {
        StartAnimation(ANIMATION_FADE_OUT);
    }

    public void StartAnimation(string animation)
    {
        if (m_Animation != null)
        {
            StopCoroutine(m_Animation);
            m_Animation = null;
        }
        LatestAnimation = animation;
        if (gameObject.activeInHierarchy)
        {
            m_Animation = StartCoroutine(AnimationRoutine(animation));
        }
        else
        {
            SetAnimationState(animation, 1f);
            OnAnimationEnd(animation);
        }
    }

    public virtual void OnAnimationEnd(string animation)
    {
    }

    private IEnumerator HideRoutine()
    {
        yield return new WaitForEndOfFrame();
        if (!m_IsActive)
        {
            gameObject.SetActive(false);
        }
    }

    private IEnumerator AnimationRoutine(string animation)
    {
        for (float time = 0f; time < ANIMATION_DURATION; time += Time.unscaledDeltaTime)
        {
            SetAnimationState(animation, time / ANIMATION_DURATION);
            yield return null;
        }
        SetAnimationState(animation, 1f);
        m_Animation = null;
        OnAnimationEnd(animation);
    }

    // NOTE: The state of an animation at progress 0..1: slides move the Content by its width (the screen's if it has
    // none) from or to its place, fades change the alpha.
    private void SetAnimationState(string animation, float progress)
    {
        float width = Content.rect.width > 0f ? Content.rect.width : Screen.width;
        switch (animation)
        {
            case ANIMATION_SLIDE_IN_LEFT:
                Content.anchoredPosition = m_ContentOrigin + new Vector2(-width * (1f - progress), 0f);
                break;
            case ANIMATION_SLIDE_OUT_LEFT:
                Content.anchoredPosition = m_ContentOrigin + new Vector2(-width * progress, 0f);
                break;
            case ANIMATION_SLIDE_IN_RIGHT:
                Content.anchoredPosition = m_ContentOrigin + new Vector2(width * (1f - progress), 0f);
                break;
            case ANIMATION_SLIDE_OUT_RIGHT:
                Content.anchoredPosition = m_ContentOrigin + new Vector2(width * progress, 0f);
                break;
            case ANIMATION_FADE_IN:
                Alpha = progress;
                break;
            case ANIMATION_FADE_OUT:
                Alpha = 1f - progress;
                break;
        }
    }
}

/*
 * Shows a paged slide show for a SlideShowTag. Init(CanvasTag) wires the buttons by index and
 * subscribes to the pager's position event. Init(type, ...) starts a coroutine that clears old
 * pages, waits, clones the first page once per slide item, and resets the pager and the indicator.
 * Each page change updates the indicator, shows the previous, next and finish buttons by position,
 * and animates only the current page.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;

public class UIDialogSlideShow : UIDialog
{
    public const int BUTTON_PREVIOUS = 2;
    public const int BUTTON_NEXT = 3;
    public const int BUTTON_POSITIVE = 4;

    private UISlideShowPage[] m_Pages;
    private UISlideShowPage m_PagePrefab;
    private SnappingScrollbar m_Pager;
    private UIPageIndicator m_PageIndicator;

    protected UISlideShowPage PagePrefab
    {
        get { return m_PagePrefab ?? (m_PagePrefab = Content.GetComponentInChildren<UISlideShowPage>(true)); }
    }

    public SlideShowTag Type
    {
        get;
        private set;
    }

    public int Count
    {
        get { return m_Pages.Length; }
    }

    public override void Init(CanvasTag canvas, bool active = true)
    {
        base.Init(canvas, active);

        // Inactive buttons are included. Indices follow button order: 0 is the background, 2
        // previous, 3 next and 4 positive. Index 1 gets no listener.
        m_Buttons = GetComponentsInChildren<Button>(true).ToList();
        m_Buttons.ForEach(b => b.onClick.RemoveAllListeners());

        m_Buttons[0].onClick.AddListener(() =>
        {
            OnButtonClick(BUTTON_BACKGROUND);
        });

        m_Buttons[BUTTON_PREVIOUS].onClick.AddListener(() =>
        {
            OnClick(BUTTON_PREVIOUS);
        });

        m_Buttons[BUTTON_NEXT].onClick.AddListener(() =>
        {
            OnClick(BUTTON_NEXT);
        });

        m_Buttons[BUTTON_POSITIVE].onClick.AddListener(() =>
        {
            OnButtonClick(BUTTON_POSITIVE);
        });

        m_Pager = Content.GetComponentInChildren<SnappingScrollbar>(true);
        // Unsubscribing before subscribing keeps a single handler when Init runs again.
        m_Pager.OnPositionChanged -= OnPageChangedEvent;
        m_Pager.OnPositionChanged += OnPageChangedEvent;

        m_PageIndicator = Content.GetComponentInChildren<UIPageIndicator>(true);
    }

    public virtual void Init(SlideShowTag type, DialogManager.OnDialogClickListener listener, bool cancelable = false, bool usePassiveMode = false)
    {
        Init(listener, cancelable, usePassiveMode, true, true);

        Type = type;

        StartCoroutine(CreatePagesRoutine());
    }

    public override void OnClick(int id)
    {
        base.OnClick(id);

        switch (id)
        {
            case BUTTON_PREVIOUS:
                // Previous and next go through OnClick, not OnButtonClick, and only move the
                // pager's target by one.
                m_Pager.SetTargetIndex(m_Pager.TargetIndexX - 1);
                break;

            case BUTTON_NEXT:
                m_Pager.SetTargetIndex(m_Pager.TargetIndexX + 1);
                break;
        }
    }

    /// <summary>
    /// For three pages, x = 0 hides previous and finish and shows next; x = 2 shows previous and
    /// finish and hides next. Count reads m_Pages, so this needs CreatePagesRoutine to have built
    /// the pages.
    /// </summary>
    public void OnPageChangedEvent(int x, int y)
    {
        m_PageIndicator.SetIndex(x);
        m_Buttons[BUTTON_PREVIOUS].gameObject.SetActive(x > 0);
        m_Buttons[BUTTON_NEXT].gameObject.SetActive(x < Count - 1);
        m_Buttons[BUTTON_POSITIVE].gameObject.SetActive(x == Count - 1);

        for (int i = 0; i < Count; i++)
        {
            m_Pages[i].SetAnimationEnabled(i == x);
        }
    }

    private IEnumerator CreatePagesRoutine()
    {
        Transform content = PagePrefab.transform.parent;

        // remove previous page instances, if the're any
        int childCount = content.childCount;
        // The loop stops at index 1, so child 0 survives as the template; this assumes the
        // template is the first child.
        for (int i = childCount - 1; i > 0; i--)
        {
            Destroy(content.GetChild(i).gameObject);
        }

        // wait a frame for the content size fitter to update its width/height
        yield return new WaitForFixedUpdate();

        SlideShow data = ResourceManager.GetInstance().GetSlideShow(Type);
        List<UISlideShowPage> list = new List<UISlideShowPage>();
        for (int i = 0; i < data.Count; i++)
        {
            // Slide 0 reuses the template itself. With zero items no page is set up, Count is 0,
            // and the later OnPageChangedEvent(0, 0) hides all three navigation buttons.
            GameObject page = PagePrefab.gameObject;
            if (i > 0) // re-use first instance as a template
            {
                page = Instantiate(PagePrefab.gameObject);
                page.transform.SetParent(PagePrefab.transform.parent);
                // Scale is reset to one after reparenting.
                page.transform.localScale = Vector3.one;
            }

            page.name = string.Format("Page_{0}", i + 1);
            UISlideShowPage slideShowPage = page.GetComponent<UISlideShowPage>();
            slideShowPage.Init(i, data.Items[i]);
            list.Add(slideShowPage);
        }

        m_Pages = list.ToArray();
        m_PageIndicator.Init(Count);

        m_Pager.Init();
        m_Pager.UpdatePositions();

        // Puts the buttons, the indicator and the animations into the page 0 state.
        OnPageChangedEvent(0, 0);
    }
}

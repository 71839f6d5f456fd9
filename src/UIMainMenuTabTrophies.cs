/*
 * Runs the trophy tab: one item per trophy from AchievableManager, shown in a snapping scroller.
 * The first item is a template and the rest are cloned from it. Items are marked noticed as the
 * user scrolls over them. The linked tab toggle's "new" marker is refreshed 0.1 s after resume and
 * after pause, from whether any completed trophy is still unnoticed. On resume the scroller also
 * jumps to the first new item.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIMainMenuTabTrophies : UIMainMenuTab
{
    private UITrophyItem m_FirstItem;

    private SnappingScrollbar m_Scrollbar;

    private List<AchievableEntity> m_Trophies;

    private List<UITrophyItem> m_Items;

    private bool m_IsInitialized;

    private bool m_Swiped;

    public override void Init(CanvasTag canvas, bool active = true)
    {
        m_Scrollbar = GetComponentInChildren<SnappingScrollbar>();
        m_Scrollbar.Init();
        m_Scrollbar.UpdatePositions();
        // Removing before adding keeps a repeated Init from subscribing the handler twice.
        m_Scrollbar.OnPositionChanged -= OnScrollPositionChanged;
        m_Scrollbar.OnPositionChanged += OnScrollPositionChanged;
        base.Init(canvas, active);
        m_Trophies = AchievableManager.GetInstance().Trophies;
        // Items are created only once; a later Init just rebinds them to the trophy list.
        if (m_Items == null)
        {
            CreateItems();
        }
        InitTrophies();
        m_IsInitialized = true;
    }

    public override void OnResume()
    {
        base.OnResume();
        if (m_IsInitialized)
        {
            InitTrophies();
            NoticeTrophies(m_Scrollbar.TargetIndexX);
        }
        if (IsActive)
        {
            Help.GetInstance().Validate(this, HelpTag.MAIN_MENU_TROPHIES_1);
            Invoke("OnResumeDelayed", 0.1f);
            TrackingManager.GetInstance().LogScreen(ScreenName.TROPHYTAB);
        }
        m_Swiped = false;
    }

    private void CreateItems()
    {
        m_FirstItem = GetComponentInChildren<UITrophyItem>();
        m_Items = new List<UITrophyItem>();
        m_Items.Add(m_FirstItem);
        // Starts at 1 because the template is already item 0, giving exactly one item per trophy.
        // Clone scale is reset because SetParent keeps world scale by default.
        for (int i = 1; i < m_Trophies.Count; i++)
        {
            GameObject clone = Object.Instantiate(m_FirstItem.gameObject);
            clone.transform.SetParent(m_FirstItem.transform.parent);
            clone.transform.localScale = Vector3.one;
            UITrophyItem item = clone.GetComponent<UITrophyItem>();
            item.Init(CanvasTag.SCREEN);
            m_Items.Add(item);
        }
    }

    private void OnResumeDelayed()
    {
        LinkedToogle.OnIsNewChanged(HasUnNoticedItems());
        ValidateNewTrophyScroll();
    }

    public override void OnPause()
    {
        base.OnPause();
        // CancelInvoke drops every pending Invoke on this component, including OnResumeDelayed, so
        // a quick pause after resume does not still scroll.
        CancelInvoke();
        Invoke("OnPauseDelayed", 0.1f);
    }

    private void OnPauseDelayed()
    {
        LinkedToogle.OnIsNewChanged(HasUnNoticedItems());
    }

    private void OnScrollPositionChanged(int x, int y)
    {
        NoticeTrophies(x, m_Scrollbar.OldPositionX);
        if (!m_Swiped)
        {
            m_Swiped = true;
            TrackingManager.GetInstance().LogEvent(TrackingCategory.MAINMENUE, TrackingAction.SWIPE, TrackingLabel.SWIPETAB, CustomDimension.SWIPETAB, "0");
        }
    }

    /// <summary>
    /// Item i is bound to trophy i. Index is copied into a local so each click closure keeps its
    /// own value, rather than sharing the loop variable.
    /// </summary>
    private void InitTrophies()
    {
        for (int i = 0; i < m_Items.Count; i++)
        {
            m_Items[i].SetEntity(m_Trophies[i], i);
            int index = m_Items[i].Index;
            m_Items[i].Button.onClick.RemoveAllListeners();
            m_Items[i].Button.onClick.AddListener(delegate
            {
                OnTrophyClick(index);
            });
        }
    }

    private void OnTrophyClick(int index)
    {
        m_Scrollbar.SetTargetIndex(index);
    }

    private void ValidateNewTrophyScroll()
    {
        int newIndex = -1;
        int count = m_Items.Count;
        for (int i = 0; i < count; i++)
        {
            if (m_Items[i].IsNew)
            {
                newIndex = i;
                break;
            }
        }
        if (newIndex > -1)
        {
            m_Scrollbar.SetTargetIndex(newIndex);
        }
    }

    /// <summary>
    /// The range decides which items are marked. With no values it covers every item, with one
    /// value x it covers 0..x, and with two or more it covers min..max. For example, scrolling from
    /// 5 to 3 passes (3, 5) and marks items 3, 4 and 5.
    /// </summary>
    private void NoticeTrophies(params int[] range)
    {
        int min = range.NullOrEmpty() || range.Length == 1 ? 0 : range.Min();
        for (int i = range.NullOrEmpty() ? (m_Items.Count() - 1) : range.Max(), j = min; j <= i; j++)
        {
            m_Items[j].Entity.Noticed = true;
        }
    }

    private bool HasUnNoticedItems()
    {
        // Pending trophies are ignored, so only earned but unseen trophies light the "new" marker.
        return m_Items.Any((UITrophyItem item) => !item.Entity.IsPending && !item.Entity.Noticed);
    }
}

/*
 * Runs the statistics tab as four pages in a snapping horizontal scroller: customers, happiness,
 * top product groups and products. The pages are built at runtime from prefabs by a coroutine, one
 * per fixed update, after which the scrollbar recomputes its snap positions. Each snap to a page
 * resumes that page and may show its help. Closing help 1, 2 or 3 moves on to the next page, and
 * scrolling is disabled while a help is shown. SetSub records a requested page and snaps to it
 * after a short delay.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIMainMenuTabStatistics : UIMainMenuTab
{
    private SnappingScrollbar m_SnappingScrollbar;

    private UIStatisticsCustomers m_StatisticsCustomers;

    private UIStatisticsHappiness m_StatisticsHappiness;

    private UIStatisticsTopProductGroups m_StatisticsTopProductGroups;

    private UIStatisticsProductPanel m_StatisticsProductPanel;

    private Transform m_PagesRootTransform;

    /// <summary>
    /// Page requested through SetSub; OnPause resets it to 0. Page 0's help only runs while it is
    /// 0, so opening straight to another page skips that help.
    /// </summary>
    private int m_PendingSnapPosition;

    /// <summary>
    /// Limits swipe tracking to once per visit; OnResume clears it.
    /// </summary>
    private bool m_Swiped;

    public override void Init(CanvasTag canvas, bool active = true)
    {
        base.Init(canvas, active);
        m_SnappingScrollbar = GetComponentInChildren<SnappingScrollbar>();
        m_SnappingScrollbar.Init();
        // Page creation starts a coroutine, so the page fields are still unset when Init returns.
        CreatePages();
        if (m_SnappingScrollbar != null)
        {
            m_SnappingScrollbar.OnPositionChanged += OnPositionChanged;
        }
    }

    public override void OnDestroy()
    {
        // The scrollbar can outlive this tab, so the handler is unsubscribed to stop callbacks
        // reaching a destroyed object.
        base.OnDestroy();
        if (m_SnappingScrollbar != null)
        {
            m_SnappingScrollbar.OnPositionChanged -= OnPositionChanged;
        }
    }

    public override void OnPause()
    {
        base.OnPause();
        m_PendingSnapPosition = 0;
    }

    public override void OnResume()
    {
        base.OnResume();
        m_Swiped = false;
        TrackingManager.GetInstance().LogScreen(ScreenName.STATISTICSTAB);
    }

    public override void SetSub(int sub)
    {
        base.SetSub(sub);
        m_PendingSnapPosition = sub;
        // Invoke finds the method by name. The 0.1 s delay lets layout settle before snapping.
        Invoke("SetPendingSnapPosition", 0.1f);
    }

    private void SetSnapPosition(int x)
    {
        m_SnappingScrollbar.SetTargetIndex(x);
    }

    private void SetPendingSnapPosition()
    {
        SetSnapPosition(m_PendingSnapPosition);
    }

    /// <summary>
    /// x is the page index; y is not used here.
    /// </summary>
    private void OnPositionChanged(int x, int y)
    {
        switch (x)
        {
            case 0:
                m_StatisticsCustomers.OnResume();
                // If help 1 shows, scrolling is locked; closing it snaps to page 1, which
                // re-enters this method with x = 1.
                if (m_PendingSnapPosition == 0 && Help.GetInstance().Validate(this, HelpTag.MAIN_MENU_STATISTICS_1, delegate
                {
                    SetSnapPosition(1);
                }, 0.5f))
                {
                    SetScrollingEnabled(false);
                }
                break;
            case 1:
                m_StatisticsHappiness.OnResume();
                if (Help.GetInstance().Validate(this, HelpTag.MAIN_MENU_STATISTICS_2, delegate
                {
                    SetSnapPosition(2);
                }, 0.5f))
                {
                    SetScrollingEnabled(false);
                }
                else
                {
                    // Page 1 is the only page that turns scrolling back on when its help is not
                    // shown.
                    SetScrollingEnabled(true);
                }
                break;
            case 2:
                m_StatisticsTopProductGroups.OnResume();
                if (Help.GetInstance().Validate(this, HelpTag.MAIN_MENU_STATISTICS_3, delegate
                {
                    SetSnapPosition(3);
                }, 0.5f))
                {
                    SetScrollingEnabled(false);
                }
                break;
            case 3:
                m_StatisticsProductPanel.OnResume();
                if (Help.GetInstance().Validate(this, HelpTag.MAIN_MENU_STATISTICS_4, delegate
                {
                    // After the last help closes, if help 1 is still active the tab returns to
                    // page 0 and resets the pending position so case 0 can show it; otherwise
                    // scrolling is unlocked.
                    if (Help.GetInstance().IsActive(HelpTag.MAIN_MENU_STATISTICS_1))
                    {
                        m_PendingSnapPosition = 0;
                        SetSnapPosition(0);
                    }
                    else
                    {
                        SetScrollingEnabled(true);
                    }
                }, 0.5f))
                {
                    SetScrollingEnabled(false);
                }
                break;
        }
        if (!m_Swiped)
        {
            m_Swiped = true;
            // This tab logs swipe label "2".
            TrackingManager.GetInstance().LogEvent(TrackingCategory.MAINMENUE, TrackingAction.SWIPE, TrackingLabel.SWIPETAB, CustomDimension.SWIPETAB, "2");
        }
    }

    private void SetScrollingEnabled(bool enabled)
    {
        m_SnappingScrollbar.ScrollRect.enabled = enabled;
    }

    private void CreatePages()
    {
        StartCoroutine(CreatePagesRoutine());
    }

    private T CreatePage<T>() where T : UIComponent
    {
        // The prefab path and object name come from the type name: UIStatisticsCustomers loads
        // "Prefabs/UI/UIStatisticsCustomers". Scale is reset because SetParent keeps world scale
        // by default.
        GameObject page = Object.Instantiate(ResourceManager.GetInstance().GetPrefab(string.Format("Prefabs/UI/{0}", typeof(T))));
        page.transform.SetParent(m_PagesRootTransform);
        page.transform.name = string.Empty + typeof(T);
        page.transform.localScale = Vector3.one;
        return page.GetComponent<T>();
    }

    private IEnumerator CreatePagesRoutine()
    {
        // Once the root has been found, later runs stop here and do not rebuild the pages.
        if (m_PagesRootTransform)
        {
            yield break;
        }
        // The page root is the HorizontalLayoutGroup named "columns", compared case-insensitively.
        // First throws if none exists.
        m_PagesRootTransform = Enumerable.First(GetComponentsInChildren<HorizontalLayoutGroup>(), (HorizontalLayoutGroup l) => l.name.ToLower() == "columns").transform;
        if (m_PagesRootTransform.childCount <= 0)
        {
            m_StatisticsCustomers = CreatePage<UIStatisticsCustomers>();
            m_StatisticsCustomers.Init(CanvasTag.SCREEN);
            m_StatisticsCustomers.ScrollButton.onClick.RemoveAllListeners();
            m_StatisticsCustomers.ScrollButton.onClick.AddListener(delegate
            {
                SetSnapPosition(0);
            });
            // Each page waits a fixed-update step before the next is created, and UpdatePositions
            // runs only after all four exist, so the snap points cover every page.
            yield return new WaitForFixedUpdate();
            m_StatisticsHappiness = CreatePage<UIStatisticsHappiness>();
            m_StatisticsHappiness.Init(CanvasTag.SCREEN);
            m_StatisticsHappiness.ScrollButton.onClick.RemoveAllListeners();
            m_StatisticsHappiness.ScrollButton.onClick.AddListener(delegate
            {
                SetSnapPosition(1);
            });
            yield return new WaitForFixedUpdate();
            m_StatisticsTopProductGroups = CreatePage<UIStatisticsTopProductGroups>();
            m_StatisticsTopProductGroups.Init(CanvasTag.SCREEN);
            m_StatisticsTopProductGroups.ScrollButton.onClick.RemoveAllListeners();
            m_StatisticsTopProductGroups.ScrollButton.onClick.AddListener(delegate
            {
                SetSnapPosition(2);
            });
            yield return new WaitForFixedUpdate();
            m_StatisticsProductPanel = CreatePage<UIStatisticsProductPanel>();
            m_StatisticsProductPanel.Init(CanvasTag.SCREEN);
            m_StatisticsProductPanel.ScrollButton.onClick.RemoveAllListeners();
            m_StatisticsProductPanel.ScrollButton.onClick.AddListener(delegate
            {
                SetSnapPosition(3);
            });
            yield return new WaitForFixedUpdate();
            m_SnappingScrollbar.UpdatePositions();
        }
    }
}

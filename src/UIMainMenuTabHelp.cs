/*
 * Help tab: Init wires its snapping scrollbar and scroll-conflict helpers, each resume logs a
 * screen view while the tab is active, and the first scroll position change after each resume logs
 * one swipe event.
 */
using System.Linq;

public class UIMainMenuTabHelp : UIMainMenuTab
{
    private SnappingScrollbar m_SnappingScrollbar;

    private bool m_Swiped;

    public override void Init(CanvasTag canvas, bool active = true)
    {
        m_SnappingScrollbar = GetComponentInChildren<SnappingScrollbar>();
        m_SnappingScrollbar.Init();
        m_SnappingScrollbar.UpdatePositions();
        // Unsubscribing first keeps a single subscription if Init runs again on the same
        // scrollbar.
        m_SnappingScrollbar.OnPositionChanged -= OnScrollPositionChanged;
        m_SnappingScrollbar.OnPositionChanged += OnScrollPositionChanged;

        System.Collections.Generic.List<SnappingScrollbarConflict> conflicts = GetComponentsInChildren<SnappingScrollbarConflict>().ToList();
        conflicts.ForEach((SnappingScrollbarConflict s) => s.Init());

        base.Init(canvas, active);
    }

    public override void OnResume()
    {
        base.OnResume();

        if (IsActive)
            TrackingManager.GetInstance().LogScreen(ScreenName.HELPTAB);

        // Reset so the first swipe after every resume is logged again.
        m_Swiped = false;
    }

    private void OnScrollPositionChanged(int x, int y)
    {
        if (!m_Swiped)
        {
            m_Swiped = true;
            TrackingManager.GetInstance().LogEvent(TrackingCategory.MAINMENUE, TrackingAction.SWIPE, TrackingLabel.SWIPETAB, CustomDimension.SWIPETAB, "1");
        }
    }
}

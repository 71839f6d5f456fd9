/*
 * Runs a special event that puts the UIScreenPollution view on top of the SCREEN canvas, fills it
 * in a mode chosen by season, and ends when the view reports that its game is finished. The reward
 * grows with the market level.
 */
using UnityEngine;

// NOTE: The screen gets covered (snow flakes in winter, else confetti or leaves); swipe it all away before the time is
// up. The cover is the UIScreenPollution over the market.
public class ScreenPollution : SpecialEvent
{
    private const int REWARD_POINTS_PER_LEVEL = 10;

    private UIScreenPollution m_UIScreenPollution;

    public override bool HasProgress
    {
        get { return false; }
    }

    public override SpecialEventTag GetTag()
    {
        return SpecialEventTag.SCREEN_POLLUTION;
    }

    public override void OnStart()
    {
        base.OnStart();

        m_UIScreenPollution = UI.GetInstance().Show<UIScreenPollution>(CanvasTag.SCREEN);
        // Moves the view last among its siblings, so it is drawn over the canvas's other views.
        m_UIScreenPollution.transform.SetAsLastSibling();
        m_UIScreenPollution.m_GameFinishDelegate += OnGameFinish;
        m_UIScreenPollution.InitSwipeObjects(GetMode());
    }

    public override void OnEnd(bool success)
    {
        base.OnEnd(success);

        if (m_UIScreenPollution != null)
        {
            // Unsubscribing here means a later finish report from the view cannot end the event a
            // second time.
            m_UIScreenPollution.m_GameFinishDelegate -= OnGameFinish;
            m_UIScreenPollution.IsActive = false;
        }
        UI.GetInstance().Destroy<UIScreenPollution>();
    }

    private void OnGameFinish(bool success)
    {
        OnEnd(success);
    }

    public override Quantity[] GetReward()
    {
        // Example: at market level 3 the reward is 30 Garderen points.
        return new Quantity[] { new Quantity(Currency.GARDEREN_POINTS, REWARD_POINTS_PER_LEVEL * MarketLevel) };
    }

    private static ScreenPollutionMode GetMode()
    {
        if (new SeasonManager().CurrentSeason == SeasonTag.WINTER)
        {
            return ScreenPollutionMode.FLAKES;
        }

        // Outside winter, confetti and leaves each have an even chance.
        return Random.value < 0.5f ? ScreenPollutionMode.CONFETTI : ScreenPollutionMode.LEAFES;
    }
}

// NOTE: The game's analytics: events, screens and timings go to the analytics service while the player allows
// tracking (on until switched off in the main menu, kept in Options).
public class TrackingManager : Singleton<TrackingManager>
{
    private const string SERVICE = "Tracking";

    public bool CanSend
    {
        get { return Options.GetInstance().GetBool(Option.TRACKING_ENABLED, true); }
        set { Options.GetInstance().SetBool(Option.TRACKING_ENABLED, value); }
    }

    public void LogEvent(TrackingCategory category, TrackingAction action)
    {
        Send("event " + category + "/" + action);
    }

    public void LogEvent(TrackingCategory category, TrackingAction action, TrackingLabel label, int value)
    {
        Send("event " + category + "/" + action + " " + label + "=" + value);
    }

    public void LogEvent(TrackingCategory category, TrackingAction action, TrackingLabel label, CustomDimension dimension, string value)
    {
        Send("event " + category + "/" + action + " " + label + " " + dimension + "=" + value);
    }

    public void LogScreen(ScreenName screen)
    {
        Send("screen " + screen);
    }

    public void LogTiming(TimingCategoy category, TimingName name, long milliseconds)
    {
        Send("timing " + category + "/" + name + "=" + milliseconds + "ms");
    }

    private void Send(string hit)
    {
        if (CanSend)
        {
            AnalyticsService.Send(SERVICE, hit);
        }
    }
}

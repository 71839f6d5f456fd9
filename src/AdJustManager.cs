// NOTE: The switch of the Adjust attribution service, kept in Options (on until switched off); the service is told
// when it changes.
public class AdJustManager
{
    private const string SERVICE = "Adjust";

    private static AdJustManager s_Instance;

    public static AdJustManager GetInstance()
    {
        return s_Instance ?? (s_Instance = new AdJustManager());
    }

    public bool Enabled
    {
        get { return Options.GetInstance().GetBool(Option.ADJUST_ENABLED, true); }
    }

    public void EnableAdjust(bool enable)
    {
        Options.GetInstance().SetBool(Option.ADJUST_ENABLED, enable);
        AnalyticsService.Send(SERVICE, enable ? "enabled" : "disabled");
    }
}

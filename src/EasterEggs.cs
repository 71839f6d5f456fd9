using System.Collections.Generic;
using UnityEngine;

// NOTE: The easter eggs: each is found by tapping its object the number of times its tag asks for, the taps no more
// than TAP_INTERVAL seconds apart; Lukas then tells about it ("easter_egg_<n>_title", "easter_egg_<n>_message").
public class EasterEggs
{
    private const float TAP_INTERVAL = 1.5f;

    private static EasterEggs s_Instance;

    private readonly Dictionary<EasterEggTag, int> m_Taps = new Dictionary<EasterEggTag, int>();
    private readonly Dictionary<EasterEggTag, float> m_LatestTapTimes = new Dictionary<EasterEggTag, float>();

    public static EasterEggs GetInstance()
    {
        return s_Instance ?? (s_Instance = new EasterEggs());
    }

    // NOTE: Counts a tap on the object of an easter egg; true when it is found (then shown if trigger is set).
    public bool Increment(MonoBehaviour context, EasterEggTag tag, bool trigger)
    {
        float time = Time.realtimeSinceStartup;
        float latest;
        int taps;
        m_Taps.TryGetValue(tag, out taps);
        taps = m_LatestTapTimes.TryGetValue(tag, out latest) && time - latest <= TAP_INTERVAL ? taps + 1 : 1;
        m_LatestTapTimes[tag] = time;
        m_Taps[tag] = taps;

        if (taps < tag.GetTrigger())
        {
            return false;
        }

        m_Taps[tag] = 0;
        Logger.Log.General.PrintDebug("Easter egg " + tag + " found by " + context.name);
        if (trigger)
        {
            OnEasterEgg(tag);
        }
        return true;
    }

    public void OnEasterEgg(EasterEggTag tag)
    {
        string key = "easter_egg_" + (int)tag;
        DialogManager.GetInstance().CreateLukasDialog
        (
            LanguageManager.GetInstance().GetString(key + "_title"),
            LanguageManager.GetInstance().GetString(key + "_message"),
            LanguageManager.GetInstance().GetString("easter_egg_button_ok"),
            SoundTag.FX_UI_OPEN
        );
    }
}

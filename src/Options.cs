/*
 * One lazily created instance serves all callers. Each Option overload passes the enum name as the
 * key to the string-key overload, which parses or formats in the invariant culture. Readers take
 * no Option prefix, so a value stored under an Option is read back with its full prefixed key.
 * Readers return the given default when the key is missing or its text fails to parse. Every write
 * and delete calls PlayerPrefs.Save at once.
 */
using System.Globalization;
using UnityEngine;

// NOTE: The game's settings and small saved values over PlayerPrefs: typed values by Option (its name is the key) or
// by string key, each kept as text, so a value reads back as any type it parses to (a long day count as an int).
// A string key may be filed under an Option, which then prefixes it.
public class Options
{
    private static Options s_Instance;

    public static Options GetInstance()
    {
        return s_Instance ?? (s_Instance = new Options());
    }

    public bool HasOption(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    public bool GetBool(Option option, bool defaultValue = false)
    {
        return GetBool(GetKey(option), defaultValue);
    }

    public bool GetBool(string key, bool defaultValue = false)
    {
        string text = GetText(key);
        // Accepts "1", which SetBool writes, or "true" in any case. Any other stored text,
        // including "0", reads as false, and only a missing key yields the default.
        return text == null ? defaultValue : text == "1" || text.ToLower() == "true";
    }

    public int GetInt(Option option, int defaultValue = 0)
    {
        return GetInt(GetKey(option), defaultValue);
    }

    public int GetInt(string key, int defaultValue = 0)
    {
        int value;
        // A missing key gives null text, which TryParse rejects, so the default comes back; "12"
        // reads as 12, while "12.5" or "abc" falls back to the default.
        return int.TryParse(GetText(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
    }

    public long GetLong(Option option, long defaultValue = 0)
    {
        return GetLong(GetKey(option), defaultValue);
    }

    public long GetLong(string key, long defaultValue = 0)
    {
        long value;
        return long.TryParse(GetText(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
    }

    public float GetFloat(Option option, float defaultValue = 0f)
    {
        return GetFloat(GetKey(option), defaultValue);
    }

    public float GetFloat(string key, float defaultValue = 0f)
    {
        float value;
        return float.TryParse(GetText(key), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
    }

    public string GetString(Option option, string defaultValue = null)
    {
        return GetString(GetKey(option), defaultValue);
    }

    public string GetString(string key, string defaultValue = null)
    {
        return GetText(key) ?? defaultValue;
    }

    public void SetBool(Option option, bool value)
    {
        SetBool(GetKey(option), value);
    }

    /// <summary>
    /// With an option other than NONE the key becomes the option name, an underscore and the key;
    /// option name A and key b give "A_b".
    /// </summary>
    public void SetBool(string key, bool value, Option option = Option.NONE)
    {
        SetText(GetKey(key, option), value ? "1" : "0");
    }

    public void SetInt(Option option, int value)
    {
        SetInt(GetKey(option), value);
    }

    public void SetInt(string key, int value, Option option = Option.NONE)
    {
        SetText(GetKey(key, option), value.ToString(CultureInfo.InvariantCulture));
    }

    public void SetLong(Option option, long value)
    {
        SetLong(GetKey(option), value);
    }

    public void SetLong(string key, long value, Option option = Option.NONE)
    {
        SetText(GetKey(key, option), value.ToString(CultureInfo.InvariantCulture));
    }

    public void SetFloat(Option option, float value)
    {
        SetFloat(GetKey(option), value);
    }

    public void SetFloat(string key, float value, Option option = Option.NONE)
    {
        // The "R" round-trip format keeps every float digit, so GetFloat reads back the same
        // value.
        SetText(GetKey(key, option), value.ToString("R", CultureInfo.InvariantCulture));
    }

    public void SetString(Option option, string value)
    {
        SetString(GetKey(option), value);
    }

    public void SetString(string key, string value, Option option = Option.NONE)
    {
        // Null is stored as an empty string, so reading it back gives "" rather than the default.
        SetText(GetKey(key, option), value ?? string.Empty);
    }

    public void Clear(Option option)
    {
        Clear(GetKey(option));
    }

    public void Clear(string key)
    {
        PlayerPrefs.DeleteKey(key);
        PlayerPrefs.Save();
    }

    // NOTE: Forgets every value: the game starts as on its first day.
    public void Clear()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
    }

    private static string GetKey(Option option)
    {
        return option.ToString();
    }

    private static string GetKey(string key, Option option)
    {
        return option == Option.NONE ? key : option + "_" + key;
    }

    private static string GetText(string key)
    {
        // Null marks a missing key, so callers can tell it apart from a stored empty string.
        return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key, string.Empty) : null;
    }

    private static void SetText(string key, string text)
    {
        PlayerPrefs.SetString(key, text);
        PlayerPrefs.Save();
    }
}

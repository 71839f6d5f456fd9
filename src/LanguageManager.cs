using System;
using System.Collections.Generic;
using System.Linq;

// NOTE: The language of the texts and the player's country (for the barcode game and the leaderboard), both kept in
// Options; English in Great Britain until the player chooses. Texts come from ResourceManager's string tables.
public class LanguageManager
{
    public const Language DEFAULT_LANGUAGE = Language.EN;

    public delegate void OnLanguageChangedListener(Language language);

    // NOTE: Raised when the texts change: another language was set or new translation files arrived.
    public event OnLanguageChangedListener OnLanguageChangedEvent;

    private static LanguageManager s_Instance;

    public Language Language { get; private set; }

    public CountryCode CountryCode { get; private set; }

    public List<Language> SupportedLanguages
    {
        get { return Enum.GetValues(typeof(Language)).Cast<Language>().ToList(); }
    }

    private LanguageManager()
    {
        Language = DEFAULT_LANGUAGE.TryParse(Options.GetInstance().GetString(Option.LANGUAGE), DEFAULT_LANGUAGE);
        CountryCode = GetCountryCode(Language).TryParse(Options.GetInstance().GetString(Option.COUNTRY_CODE), GetCountryCode(Language));
    }

    public static LanguageManager GetInstance()
    {
        return s_Instance ?? (s_Instance = new LanguageManager());
    }

    public string GetString(string key)
    {
        return ResourceManager.GetInstance().GetString(key, Language);
    }

    public void SetLanguage(Language language)
    {
        Language = language;
        Options.GetInstance().SetString(Option.LANGUAGE, language.ToString());
        TranslationFilesChanged();
    }

    public void SetCountryCode(CountryCode countryCode)
    {
        CountryCode = countryCode;
        Options.GetInstance().SetString(Option.COUNTRY_CODE, countryCode.ToString());
    }

    public void TranslationFilesChanged()
    {
        if (OnLanguageChangedEvent != null)
        {
            OnLanguageChangedEvent(Language);
        }
    }

    // NOTE: The country of a language: the region of its resource code (GB where it has none).
    public CountryCode GetCountryCode(Language language)
    {
        string code = language.GetResourceCode() ?? string.Empty;
        return CountryCode.GB.TryParse(code.Substring(code.IndexOf('-') + 1), CountryCode.GB);
    }
}

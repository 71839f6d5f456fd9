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

    public CountryCode GetCountryCode(Language language)
    {
        switch (language)
        {
            case Language.BG: return CountryCode.BG;
            case Language.CS: return CountryCode.CZ;
            case Language.DA: return CountryCode.DK;
            case Language.AT: return CountryCode.AT;
            case Language.CH: return CountryCode.CH;
            case Language.DE: return CountryCode.DE;
            case Language.EL: return CountryCode.GR;
            case Language.ES: return CountryCode.ES;
            case Language.FI: return CountryCode.FI;
            case Language.FR: return CountryCode.FR;
            case Language.GA: return CountryCode.IE;
            case Language.HR: return CountryCode.HR;
            case Language.HU: return CountryCode.HU;
            case Language.IT: return CountryCode.IT;
            case Language.LB: return CountryCode.LU;
            case Language.LT: return CountryCode.LT;
            case Language.MT: return CountryCode.MT;
            case Language.NL: return CountryCode.NL;
            case Language.PL: return CountryCode.PL;
            case Language.PT: return CountryCode.PT;
            case Language.RO: return CountryCode.RO;
            case Language.SK: return CountryCode.SK;
            case Language.SL: return CountryCode.SI;
            case Language.SV: return CountryCode.SE;
            case Language.IT_CH: return CountryCode.CH;
            case Language.FR_CH: return CountryCode.CH;
            case Language.IE_EN: return CountryCode.IE;
            case Language.IE_GA: return CountryCode.IE;
        }
        return CountryCode.GB;
    }
}

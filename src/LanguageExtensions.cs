/*
 * Maps each Language value to a language-region code such as "de-AT" for resource lookup; any
 * value without a case gets null.
 */
using UnityEngine;

public static class LanguageExtensions
{
    public static string GetResourceCode(this Language language)
    {
        switch (language)
        {
            case Language.BG: return "bg-BG";
            case Language.CS: return "cs-CZ";
            case Language.DA: return "da-DK";
            // AT and CH give German codes for those regions, and IT_CH and FR_CH give the Italian
            // and French codes for CH.
            case Language.AT: return "de-AT";
            case Language.CH: return "de-CH";
            case Language.DE: return "de-DE";
            case Language.EL: return "el-GR";
            case Language.EN: return "en-GB";
            case Language.ES: return "es-ES";
            case Language.FI: return "fi-FI";
            case Language.FR: return "fr-FR";
            case Language.GA: return "ga-IE";
            case Language.HR: return "hr-HR";
            case Language.HU: return "hu-HU";
            case Language.IT: return "it-IT";
            case Language.LB: return "lb-LU";
            case Language.LT: return "lt-LT";
            case Language.MT: return "mt-MT";
            case Language.NL: return "nl-NL";
            case Language.PL: return "pl-PL";
            case Language.PT: return "pt-PT";
            case Language.RO: return "ro-RO";
            case Language.SK: return "sk-SK";
            case Language.SL: return "sl-SI";
            case Language.SV: return "sv-SE";
            // NIE shares the en-GB code with EN.
            case Language.NIE: return "en-GB";
            case Language.IT_CH: return "it-CH";
            case Language.FR_CH: return "fr-CH";
            case Language.IE_EN: return "en-IE";
            // GA and IE_GA both map to ga-IE, so the code alone cannot tell them apart.
            case Language.IE_GA: return "ga-IE";
        }
        // Reached for any value not listed above; callers get null, not a fallback code.
        return null;
    }
}

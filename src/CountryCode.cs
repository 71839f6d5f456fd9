// NOTE: The countries of the supported languages, by ISO code: the names are sent to the web service and name the
// flags and texts ("ui_flag_gb", "ui_country_gb"); the leaderboard indexes its flags by number, 0..N-1.
public enum CountryCode
{
    BG,
    CZ,
    DK,
    AT,
    CH,
    DE,
    GR,
    GB,
    ES,
    FI,
    FR,
    IE,
    HR,
    HU,
    IT,
    LU,
    LT,
    MT,
    NL,
    PL,
    PT,
    RO,
    SK,
    SI,
    SE
}

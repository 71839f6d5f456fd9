// NOTE: The numbers matter: premium goods 3..9, boosters 100 + BoosterType, packages 100 * ProductGroup + index
// (CurrrencyExtensions, ProductGroupExtensions.GetPackageCurrency, icon paths "ui_icon_currency_<n>").
public enum Currency
{
    MONEY = 0,
    GARDEREN_POINTS = 1,
    HAPPINESS = 2,

    WOOD = 3,
    ICE = 4,
    POWER = 5,
    GLAS = 6,
    METAL = 7,

    SCORE = 10,
    COINS = 11,
    POLICE_COIN = 12,

    BOOSTER_CLEAN_UP = 101,
    BOOSTER_FILL_UP = 102,
    BOOSTER_HAPPINESS = 103,

    PACKAGES_BACKERY_1 = 301,
    PACKAGES_BACKERY_2 = 302,
    PACKAGES_BACKERY_3 = 303,
    PACKAGES_BACKERY_4 = 304
}

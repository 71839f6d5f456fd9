// NOTE: The number of a hint is its key in Options (HintTagExtensions): members are only ever added at the end.
public enum HintTag
{
    NONE,
    INVENTORY_MENU,
    MARKET_MENU,
    MAIN_MENU,
    PRODUCT_WHEEL,
    TWO_KINDS_OF_FRUITS_AND_VEGETABLES,
    STAFF_JOB,
    SUPPLIER_MENU,
    BAKING_STATION_MENU,
    BAKING_FILL_UP
}

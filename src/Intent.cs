/// <summary>
/// Intents from NONE through grabbing carts and filling shelves to leaving the map.
/// </summary>
public enum Intent
{
    NONE,
    GRAB_CART,
    RETURN_CART,
    CASH_UP,
    CLEAN_UP,
    FILL_UP,
    BAKE_UP,
    COMPACT_UP,
    GRAB_PRODUCT,
    CHECKOUT,
    ENTER_MARKET,
    LEAVE_MARKET,
    LEAVE_MAP
}

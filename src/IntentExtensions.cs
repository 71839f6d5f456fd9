/*
 * Maps intents to one of three fixed durations: 1 for grabbing or returning a cart, 2 for the
 * cash, clean, fill, bake, compact, grab-product and checkout intents, and 4 for entering or
 * leaving.
 */
using UnityEngine;

public static class IntentExtensions
{
    private const float DURATION_VERY_SHORT = 1f;
    private const float DURATION_SHORT = 2f;
    private const float DURATION_LONG = 4f;

    public static float GetDuration(this Intent intent)
    {
        switch(intent)
        {
            case Intent.GRAB_CART:
            case Intent.RETURN_CART:
                return DURATION_VERY_SHORT;
            case Intent.CASH_UP:
            case Intent.CLEAN_UP:
            case Intent.FILL_UP:
            case Intent.BAKE_UP:
            case Intent.COMPACT_UP:
            case Intent.GRAB_PRODUCT:
            case Intent.CHECKOUT:
                return DURATION_SHORT;
            case Intent.ENTER_MARKET:
            case Intent.LEAVE_MARKET:
            case Intent.LEAVE_MAP:
                return DURATION_LONG;
            default:
                // Every intent not listed above gets 0.
                return 0;
        }
    }
}

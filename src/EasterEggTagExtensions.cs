/*
 * Gives a trigger count: 3 for the one listed tag and 1 for every other.
 */
using UnityEngine;

public static class EasterEggTagExtensions
{
    public static int GetTrigger(this EasterEggTag tag)
    {
        switch (tag)
        {
            case EasterEggTag.LUKAS_CART:
                return 3;
        }
        return 1;
    }
}

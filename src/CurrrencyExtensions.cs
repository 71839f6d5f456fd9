/*
 * Derives storage keys, category checks and starting amounts for currencies from their integer
 * enum values.
 */
using UnityEngine;


public static class CurrrencyExtensions
{
    public static string GetKey(this Currency currency)
    {
        // The key is the fixed prefix followed by the numeric value, so renumbering the enum
        // changes the key.
        return "Zk3NFJ4e_" + (int)currency;
    }

    public static bool IsPremium(this Currency currency)
    {
        // Bounds are exclusive: premium covers 3 to 9, booster 101 to 199, and package 301 to 399.
        return (int)currency > 2 && (int)currency < 10;
    }

    public static bool IsPackage(this Currency currency)
    {
        return (int)currency > 300 && (int)currency < 400;
    }

    public static bool IsBooster(this Currency currency)
    {
        return (int)currency > 100 && (int)currency < 200;
    }

    public static int GetDefaultValue(this Currency currency)
    {
        switch (currency)
        {
            case Currency.MONEY:
                return 200;
            case Currency.GARDEREN_POINTS:
                return 0;
            default:
                return 0;
        }
    }
}

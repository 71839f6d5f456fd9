/*
 * Gives a scale factor for an indicator: 1.75 for NEW, 1.25 for BAKE_UP and 1 for any other value.
 */
using UnityEngine;

public static class IndicatorTagExtensions
{
    public static float GetScale(this IndicatorTag tag)
    {
        switch (tag)
        {
            case IndicatorTag.NEW:
                return 1.75f;
            case IndicatorTag.BAKE_UP:
                return 1.25f;
            default:
                return 1f;
        }
    }
}

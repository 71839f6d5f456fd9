/*
 * Turns a preference level into a weight: NONE gives 0.5, MEDIUM 1, STRONG 2, and any other value
 * 0.
 */
using UnityEngine;

public static class CustomerPreference
{
    public static float GetValue(this PreferenceLevel level)
    {
        switch (level)
        {
            case PreferenceLevel.NONE:
                return 0.5f;
            case PreferenceLevel.MEDIUM:
                return 1f;
            case PreferenceLevel.STRONG:
                return 2f;
            default:
                return 0f;
        }
    }
}

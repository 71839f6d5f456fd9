/*
 * Holds a fixed palette of twelve colors, each parsed once from an eight-digit hex string through
 * ColorExtensions.ToColor.
 */
using UnityEngine;

public class BlockColors
{
    /// <summary>
    /// Valid indices run from 0 to 11.
    /// </summary>
    public static Color[] Colors = new[]
    {
        ColorExtensions.ToColor("70D7E8FF"),
        ColorExtensions.ToColor("087FC1FF"),
        ColorExtensions.ToColor("FFA000FF"),
        ColorExtensions.ToColor("FFF176FF"),
        ColorExtensions.ToColor("75AE45FF"),
        ColorExtensions.ToColor("BB86EAFF"),
        ColorExtensions.ToColor("FF6339FF"),
        ColorExtensions.ToColor("8ABF43FF"),
        ColorExtensions.ToColor("DB3737FF"),
        ColorExtensions.ToColor("5D8CBAFF"),
        ColorExtensions.ToColor("FFE300FF"),
        ColorExtensions.ToColor("26A69AFF")
    };
}

/*
 * Converts between hex colour text and Unity colours; parsing bad input yields white, and
 * formatting always gives eight uppercase digits.
 */
using System.Globalization;
using UnityEngine;

public static class ColorExtensions
{
    // NOTE: "RRGGBB" or "RRGGBBAA", with or without '#'; white when the text is no such colour.
    public static Color ToColor(this string hex)
    {
        // A null text becomes empty, fails the length check and yields white.
        string digits = hex == null ? string.Empty : hex.TrimStart('#');
        uint value;
        if ((digits.Length != 6 && digits.Length != 8) || !uint.TryParse(digits, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
        {
            return Color.white;
        }
        if (digits.Length == 6)
        {
            // Six digits get full alpha appended, so "FF8000" becomes 0xFF8000FF and both lengths
            // unpack alike.
            value = (value << 8) | 0xFF;
        }
        return new Color(((value >> 24) & 0xFF) / 255f, ((value >> 16) & 0xFF) / 255f, ((value >> 8) & 0xFF) / 255f, (value & 0xFF) / 255f);
    }

    // NOTE: "#RRGGBBAA".
    public static string ToHex(this Color color)
    {
        return "#" + ToByte(color.r).ToString("X2") + ToByte(color.g).ToString("X2") + ToByte(color.b).ToString("X2") + ToByte(color.a).ToString("X2");
    }

    private static int ToByte(float value)
    {
        // The value is rounded, then clamped, so 0.5 gives 128 and anything outside 0..1 gives 00
        // or FF.
        return Mathf.Clamp(Mathf.RoundToInt(value * 255f), 0, 255);
    }
}

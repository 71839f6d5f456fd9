using System.Globalization;

public static class StringExtensions
{
    public static bool NullOrEmpty(this string text)
    {
        return string.IsNullOrEmpty(text);
    }

    // NOTE: The number the text holds, 0 when it holds none ("all", "on").
    public static int ToInt(this string text)
    {
        int value;
        return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
    }
}

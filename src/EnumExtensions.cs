using System;

public static class EnumExtensions
{
    // NOTE: The member the text names (any case) or numbers, else the default.
    public static T TryParse<T>(this T value, string text, T defaultValue) where T : struct
    {
        T result;
        return Enum.TryParse(text, true, out result) && Enum.IsDefined(typeof(T), result) ? result : defaultValue;
    }
}

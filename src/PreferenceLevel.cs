/// <summary>
/// Strength of a preference: none, medium or strong.
/// </summary>
public enum PreferenceLevel
{
    NONE,
    MEDIUM,
    STRONG
}

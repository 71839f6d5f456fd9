/// <summary>
/// Four customer preference kinds numbered 0 to 3 in declared order.
/// </summary>
public enum CustomerPreferences
{
    TIDINESS,
    SWIFTNESS,
    DECORATION,
    FRESHNESS
}

/// <summary>
/// Four weight outcomes in order: success, partial, fail and double.
/// </summary>
public enum PreferenceWeight
{
    SUCCESS,
    PARTIAL,
    FAIL,
    DOUBLE
}

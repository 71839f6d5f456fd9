/// <summary>
/// Outcome of a web request: success, not modified, or failed.
/// </summary>
public enum ResponseCode
{
    SUCCESS,
    NOT_MODIFIED,
    FAILED
}

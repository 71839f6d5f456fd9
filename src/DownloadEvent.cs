/// <summary>
/// Two download outcomes; SUCCESS is 0 and therefore the default value.
/// </summary>
public enum DownloadEvent
{
    SUCCESS,
    FAILED
}

// NOTE: The number of a present size is its count of rewards and its 1-based row in Scriptables/Presents;
// a cleaning day pays a large present on success and a small one on failure.
public enum PresentTag
{
    NONE = 0,
    SMALL = 1,
    MEDIUM = 2,
    LARGE = 3,
    CLEANING_DAY_SUCCESS = LARGE,
    CLEANING_DAY_FAIL = SMALL
}

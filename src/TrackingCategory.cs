/// <summary>
/// Categories prefixed to tracked events, covering ten areas of the game.
/// </summary>
public enum TrackingCategory
{
    INTRO,
    MARKET,
    ACHIEVEMENT,
    QUEST,
    STAFF,
    DECOR,
    BAKINGGAME,
    MAINMENUE,
    SLOTMACHINE,
    SCANNER
}

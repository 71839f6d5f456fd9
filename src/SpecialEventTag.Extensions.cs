/// <summary>
/// Gives special event durations and per-event hint flags stored as boolean options. Pug hunt,
/// cleaning day and unlisted events use the table 60, 90, 120, 135, 150 for levels 1 to 5, and
/// otherwise 60 times the level. Screen pollution lasts 90 at level 1, 60 at level 2 and 45 above.
/// Rush hour lasts 120 per level, shopping spree 105 times the level plus one (315 at level 2),
/// treasure hunt 90 and carneval 210. Hint keys append the tag's integer value to a fixed prefix,
/// and hints default to active.
/// </summary>
public static class SpecialEventTagExtensions
{
    public const float SPECIAL_EVENT_BASE_DURATION = 60;
    public const float CARNEVAL_DURATION           = 60 * 3.5f;

    public static float GetDuration(this SpecialEventTag type, int marketLevel)
    {
        switch (type)
        {
            case SpecialEventTag.PUG_HUNT:
                return GetDefaultTimeScaling(marketLevel);
            case SpecialEventTag.TREASURE_HUNT:
                return 90;
            case SpecialEventTag.CLEANING_DAY:
                return GetDefaultTimeScaling(marketLevel);
            case SpecialEventTag.SCREEN_POLLUTION:
                return SPECIAL_EVENT_BASE_DURATION * (marketLevel == 1 ? 1.5f : marketLevel == 2 ? 1.0f : 0.75f);
            case SpecialEventTag.RUSH_HOUR:
                return 120 * marketLevel;
            case SpecialEventTag.SHOPPING_SPREE:
                return 105 * (marketLevel + 1);
            case SpecialEventTag.TOMBOLA:
                return 180 + 30 * marketLevel - 1;
            case SpecialEventTag.CARNEVAL:
                return CARNEVAL_DURATION;
            default:
                return GetDefaultTimeScaling(marketLevel);
        }
    }

    private static float GetDefaultTimeScaling(int marketLevel)
    {
        switch (marketLevel)
        {
            case 1:
                return SPECIAL_EVENT_BASE_DURATION;
            case 2:
                return 90;
            case 3:
                return 120;
            case 4:
                return 135;
            case 5:
                return 150;
            default:
                return SPECIAL_EVENT_BASE_DURATION * marketLevel;
        }
    }

    public static string GetKey(this SpecialEventTag tag)
    {
        return "JH2PaBBK2o_" + (int)tag;
    }

    public static bool IsHintAcive(this SpecialEventTag tag)
    {
        return Options.GetInstance().GetBool(tag.GetKey(), true);
    }

    public static void SetHintActive(this SpecialEventTag tag, bool active)
    {
        Options.GetInstance().SetBool(tag.GetKey(), active, Option.NONE);
    }
}

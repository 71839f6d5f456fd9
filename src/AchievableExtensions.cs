/// <summary>
/// Maps achievement tags to data taken from their enum names and from a fixed table. The part of
/// the name before the first underscore gives a lowercase type string and drives the Tutorial,
/// Trophy and Quest checks. A switch gives the market level a tutorial quest belongs to.
/// </summary>
public static class AchievableExtensions
{

    public static string GetTypeString(this AchievableTag tag)
    {
        // NONE has no underscore part and becomes "none"; TUTORIAL_QUEST_SHELF splits to
        // "tutorial".
        return (tag == AchievableTag.NONE ? tag.ToString() : tag.ToString().Split('_')[0]).ToLower();
    }

    public static int GetMarketLevel(this AchievableTag tag)
    {
        switch (tag)
        {
            case AchievableTag.TUTORIAL_QUEST_SHELF:
            case AchievableTag.TUTORIAL_QUEST_CUSTOMER:
            case AchievableTag.TUTORIAL_QUEST_SHOPPING_LIST:
            case AchievableTag.TUTORIAL_QUEST_CASH_UP:
            case AchievableTag.TUTORIAL_QUEST_SHELF_UPGRADE:
            case AchievableTag.TUTORIAL_QUEST_CHECKOUT_UPGRADE:
            case AchievableTag.TUTORIAL_QUEST_SLOT_MACHINE:
            case AchievableTag.TUTORIAL_QUEST_BARCODE_SCAN:
            case AchievableTag.TUTORIAL_QUEST_MARKET_UPGRADE:
                return 1;
            case AchievableTag.TUTORIAL_QUEST_STAFF_JOB:
            case AchievableTag.TUTORIAL_QUEST_2_KINDS_FRUITS_AND_VEGGIES:
                return 2;
            case AchievableTag.TUTORIAL_QUEST_SUPPLIER:
                // Follows GameManager.LEGACY_SUPPLIER: 3 gives level 4, 2 gives level 3, and any
                // other value gives 2.
                return GameManager.LEGACY_SUPPLIER == 3 ? 4 : (GameManager.LEGACY_SUPPLIER == 2? 3 : 2);
            case AchievableTag.TUTORIAL_QUEST_BAKING_STATION:
            case AchievableTag.TUTORIAL_QUEST_BAKING_FILL_UP:
                return 4;
            default:
                // -1 marks every tag that has no market level.
                return -1;
        }
    }

    public static bool IsTutorial(this AchievableTag tag)
    {
        return tag.ToString().StartsWith("Tutorial".ToUpper());
    }

    public static bool IsTrophy(this AchievableTag tag)
    {
        return tag.ToString().StartsWith("Trophy".ToUpper());
    }

    public static bool IsQuest(this AchievableTag tag)
    {
        // Tutorial tags count as quests even though their names begin with TUTORIAL rather than
        // QUEST.
        return tag.IsTutorial() || tag.ToString().StartsWith("Quest".ToUpper());
    }
}

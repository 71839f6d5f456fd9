// NOTE: The settings and saved values kept in Options; the name is the storage key, so members may be added in any order.
public enum Option
{
    /// <summary>
    /// Renaming a member loses the value stored under its old name.
    /// </summary>
    NONE,
    CAMPAIGN_INDEX,
    AUTO_SAVE_INTERVAL,
    OPENING_DATE,
    GAME_DAYS,
    DAILY_REWARD_DAYS,
    DAILY_REWARD_CLAIMED,
    DAILY_REWARD_LAST_CLAIM_DATE,
    DAILY_QUEST_NOTICED,
    LEGACY_SUPPLIER,
    WASTE_PROGRESS,
    PLAYER_ID,
    PLAYER_NAME,
    PLAYER_AVATAR,
    LANGUAGE,
    COUNTRY_CODE,
    TRACKING_ENABLED,
    ADJUST_ENABLED,
    MUSIC,
    SOUND
}

// NOTE: The numbers matter: "(int)tag" names the strings "dialog_special_event_<n>_title|message", the icon
// "ui_icon_special_event_<n>" and the Options key of the hint flag; the cheat "event start <n>" casts them. Events from
// CODE_HUNTER_EVENT on show the dialog's flag once (UIDialogSpecialEvent compares with ">=").
public enum SpecialEventTag
{
    PUG_HUNT = 0,
    TREASURE_HUNT = 1,
    CLEANING_DAY = 2,
    SCREEN_POLLUTION = 3,
    RUSH_HOUR = 4,
    SHOPPING_SPREE = 5,
    TOMBOLA = 6,
    CARNEVAL = 7,
    CODE_HUNTER_EVENT = 8
}

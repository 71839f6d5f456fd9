// NOTE: The type that comes with AchievableManager's quest events, as a listener reads it when a quest is achieved:
// a current quest is DONE (its reward waits in the quest tab), the daily quest and a tutorial step (PENDING: the
// tutorial waits until its reward dialog is closed) get their reward dialog.
public enum AchievableStatus
{
    DONE = 0,
    DAILY = 1,
    PENDING = 2
}

// NOTE: The tutorial: the tutorial quests of AchievableManager in their order, each market level's quests once the
// market has reached that level. It is active while one of them waits at the market's level.
public class Tutorial
{
    private static Tutorial s_Instance;

    public static Tutorial GetInstance()
    {
        return s_Instance ?? (s_Instance = new Tutorial());
    }

    public bool IsActive
    {
        get { return AchievableManager.GetInstance().IsPendingTutorial; }
    }

    // NOTE: The current step, not yet achieved.
    public bool IsCurrent(AchievableTag tag)
    {
        QuestEntity quest = AchievableManager.GetInstance().CurrentQuest;
        return quest != null && quest.IsTutorial && quest.Tag == tag && quest.IsPending;
    }

    public bool IsPending(AchievableTag tag)
    {
        QuestEntity quest = AchievableManager.GetInstance().GetTutorial(tag);
        return quest != null && quest.IsPending;
    }

    // NOTE: Starts the tutorial again at that step: the steps before it count as done.
    public void Reset(AchievableTag tag)
    {
        AchievableManager manager = AchievableManager.GetInstance();
        int index = manager.Tutorials.FindIndex(t => t.Tag == tag);
        for (int i = 0; i < manager.Tutorials.Count; i++)
        {
            SetDone(manager.Tutorials[i], i < index);
        }
        manager.NextQuest();

        Market market = GameManager.GetInstance().Market;
        if (market != null && manager.CurrentQuest != null && manager.CurrentQuest.IsTutorial)
        {
            market.Observer.ValidateNewQuestDialogDelayed(0.5f);
        }
    }

    // NOTE: Ends the tutorial: every step counts as done, the quests and the daily quest begin.
    public void Skip()
    {
        AchievableManager manager = AchievableManager.GetInstance();
        manager.Tutorials.ForEach(t => SetDone(t, true));
        if (manager.CurrentQuest == null || manager.CurrentQuest.IsTutorial)
        {
            manager.NextQuest();
        }
        manager.ValidateDaily();
    }

    private static void SetDone(QuestEntity quest, bool done)
    {
        quest.Reset();
        if (done)
        {
            quest.Progress = quest.Count;
            quest.IsSubmitted = true;
        }
    }
}

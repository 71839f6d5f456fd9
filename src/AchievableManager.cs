using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// NOTE: Keeps the trophies, the tutorial quests, the current quest and the daily quest with their progress (saved as
// "achievables"), counts what the player does into them and announces what is started and achieved. A quest event
// comes with the type of the quest: QUEST_CURRENT, QUEST_DAILY or QUEST_TUTORIAL (the AchievableStatus numbers).
// The current quest is the next tutorial quest open at the market's level, else one of the Quests data.
public class AchievableManager : Singleton<AchievableManager>, ISaveable<AchievableManager.SaveData>
{
    /// <summary>
    /// The three quest types reuse AchievableStatus numbers, so listeners must compare against
    /// these constants and the three must stay distinct.
    /// </summary>
    public const int QUEST_CURRENT = (int)AchievableStatus.DONE;
    public const int QUEST_DAILY = (int)AchievableStatus.DAILY;
    public const int QUEST_TUTORIAL = (int)AchievableStatus.PENDING;

    public delegate void OnTrophyAchievedListener(AchievableEntity trophy);

    public delegate void OnQuestListener(QuestEntity quest, int type);

    [Serializable]
    public class SaveData
    {
        public List<AchievableEntity> Trophies = new List<AchievableEntity>();
        public List<QuestEntity> Tutorials = new List<QuestEntity>();
        public QuestEntity CurrentQuest;
        public QuestEntity DailyQuest;
        public long DailyQuestDate;
    }

    public event OnTrophyAchievedListener OnTrophyAchievedEvent;
    public event OnQuestListener OnQuestStartedEvent;
    public event OnQuestListener OnQuestAchievedEvent;

    private List<AchievableEntity> m_Trophies = new List<AchievableEntity>();
    private List<QuestEntity> m_Tutorials = new List<QuestEntity>();
    private QuestEntity m_CurrentQuest;
    private QuestEntity m_DailyQuest;
    private long m_DailyQuestDate;

    /// <summary>
    /// Stays at 1 until a market has been seen, so level checks still work before any market loads.
    /// </summary>
    private int m_MarketLevel = 1;
    private bool m_IsLoaded;

    public List<AchievableEntity> Trophies
    {
        get { return m_Trophies; }
    }

    public List<QuestEntity> Tutorials
    {
        get { return m_Tutorials; }
    }

    public QuestEntity CurrentQuest
    {
        get { return m_CurrentQuest; }
    }

    public QuestEntity DailyQuest
    {
        get { return m_DailyQuest; }
    }

    // NOTE: A tutorial quest waits at the market's level.
    public bool IsPendingTutorial
    {
        get { return FindPendingTutorial() != null; }
    }

    // NOTE: The level of the market while one is loaded, else the latest one seen (the scanner scene has none).
    private int MarketLevel
    {
        get
        {
            GameManager gameManager = GameManager.GetInstance();
            Market market = gameManager != null ? gameManager.Market : null;
            if (market != null && market.Entity != null)
            {
                m_MarketLevel = market.Level;
            }
            return m_MarketLevel;
        }
    }

    public override void OnCreate()
    {
        base.OnCreate();
        Load(false);
    }

    // NOTE: Reads the saved progress once; force reads it again.
    public void Load(bool force)
    {
        if (m_IsLoaded && !force)
        {
            return;
        }
        SaveUtils.Load(this, this, ResourceManager.FILE_NAME_ACHIEVABLES);
    }

    public void Save()
    {
        if (m_IsLoaded)
        {
            SaveUtils.Save(this, this, ResourceManager.FILE_NAME_ACHIEVABLES);
        }
    }

    // NOTE: Back to the first start: no progress, no quest.
    public void Clear()
    {
        OnLoad(null);
    }

    public SaveData GetEntity()
    {
        return new SaveData
        {
            Trophies = m_Trophies,
            Tutorials = m_Tutorials,
            CurrentQuest = m_CurrentQuest,
            DailyQuest = m_DailyQuest,
            DailyQuestDate = m_DailyQuestDate
        };
    }

    public void OnPreSave(SaveData entity)
    {
    }

    public void OnPostSave(SaveData entity)
    {
    }

    public void OnLoad(SaveData entity)
    {
        // Only entries still in the data survive a load; saved progress of a removed trophy is
        // dropped, and a new one starts fresh.
        m_Trophies = Restore(ResourceManager.GetInstance().GetScriptable<AchievableListScriptable>(ResourceManager.SCRIPTABLE_TROPHIES).Data.Items, entity != null ? entity.Trophies : null);
        m_Tutorials = Restore(ResourceManager.GetInstance().GetScriptable<QuestListScriptable>(ResourceManager.SCRIPTABLE_TUTORIAL_QUESTS).Data.Items, entity != null ? entity.Tutorials : null);

        QuestEntity current = entity != null && IsQuest(entity.CurrentQuest) ? entity.CurrentQuest : null;
        // A saved tutorial quest is swapped for the instance in m_Tutorials, so progress counted
        // into the current quest shows in the tutorial list. It is null if the tag is no longer
        // among the tutorials.
        m_CurrentQuest = current != null && current.IsTutorial ? GetTutorial(current.Tag) : current;
        m_DailyQuest = entity != null && IsQuest(entity.DailyQuest) ? entity.DailyQuest : null;
        // A date of 0 makes ValidateDaily hand out a daily quest on the first day.
        m_DailyQuestDate = entity != null ? entity.DailyQuestDate : 0;

        m_IsLoaded = true;
    }

    public AchievableEntity GetTrophy(AchievableTag tag)
    {
        return m_Trophies.FirstOrDefault(t => t.Tag == tag);
    }

    public QuestEntity GetTutorial(AchievableTag tag)
    {
        return m_Tutorials.FirstOrDefault(t => t.Tag == tag);
    }

    // NOTE: Counts an amount (absolute: the amount is the progress) into the pending trophies and quests of that tag and
    // sub tag; true if one of them is achieved by it. An achievement is announced at once unless autoSubmit is false:
    // then the quest tab or the next market start announces it.
    public bool Increment(AchievableTag tag, float amount = 1f, bool absolute = false, int subTag = -1, bool autoSubmit = true)
    {
        bool achieved = false;
        // The list is copied first, because Submit raises events whose listeners may start new
        // quests while this loop runs.
        foreach (AchievableEntity achievable in GetActiveAchievables().Where(a => a.IsPending && a.Fits(tag, subTag)).ToList())
        {
            // With absolute, 5 sets the progress to 5; otherwise it adds, so progress 3 plus 1
            // gives 4.
            achievable.Progress = absolute ? amount : achievable.Progress + amount;
            // Only entries pending before the update can reach here, so each achievement is
            // counted and submitted once.
            if (!achievable.IsPending)
            {
                achieved = true;
                if (autoSubmit)
                {
                    Submit(achievable);
                }
            }
        }
        return achieved;
    }

    // NOTE: A new current quest (QUEST_CURRENT) or daily quest (QUEST_DAILY).
    public void NextQuest(int type = QUEST_CURRENT)
    {
        if (type == QUEST_DAILY)
        {
            // The current quest and the old daily quest are passed so the new daily quest differs
            // from both where the data allows.
            m_DailyQuest = CreateQuest(m_CurrentQuest, m_DailyQuest);
            // Stored as whole days; ValidateDaily compares it with today's.
            m_DailyQuestDate = DateTime.Today.GetTotalDays();
            if (m_DailyQuest != null)
            {
                RaiseQuestStarted(m_DailyQuest);
            }
            return;
        }

        // A waiting tutorial always wins. It is the list's own instance, not a copy, so its
        // progress stays in m_Tutorials.
        m_CurrentQuest = FindPendingTutorial() ?? CreateQuest(m_DailyQuest, m_CurrentQuest);
        if (m_CurrentQuest != null)
        {
            RaiseQuestStarted(m_CurrentQuest);
        }
    }

    // NOTE: Announces a quest of the quest tab that was achieved without being announced.
    public void ValidateAchievable(QuestEntity quest)
    {
        // Matched by Tag and ResId against the two own quests, so only this manager's instances
        // are ever submitted.
        QuestEntity own = quest == null ? null : new[] { m_CurrentQuest, m_DailyQuest }.FirstOrDefault(q => q != null && q.Tag == quest.Tag && q.ResId == quest.ResId);
        // IsSubmitted keeps a quest from being announced twice.
        if (own != null && !own.IsPending && !own.IsSubmitted)
        {
            Submit(own);
        }
    }

    // NOTE: On market start: a current quest is set (the tutorial's if one waits at this level), and an achieved tutorial
    // quest whose reward was not yet collected is announced again.
    public void ValidateTutorial()
    {
        // A running ordinary quest is replaced, with its progress, as soon as a tutorial waits at
        // this level.
        if (m_CurrentQuest == null || (!m_CurrentQuest.IsTutorial && IsPendingTutorial))
        {
            NextQuest();
        }
        else if (m_CurrentQuest.IsTutorial && !m_CurrentQuest.IsPending)
        {
            Submit(m_CurrentQuest);
        }
    }

    // NOTE: A new daily quest once a day, none while the tutorial runs; true if a new one was set.
    public bool ValidateDaily()
    {
        // A date at or after today keeps the daily quest, so a clock set back does not hand out a
        // new one.
        if (IsPendingTutorial || (m_DailyQuest != null && m_DailyQuestDate >= DateTime.Today.GetTotalDays()))
        {
            return false;
        }
        NextQuest(QUEST_DAILY);
        return m_DailyQuest != null;
    }

    public void TriggerAchievables(AchievableTag[] tags)
    {
        GetActiveAchievables().Where(a => a.IsPending && tags.Contains(a.Tag)).ToList().ForEach(a =>
        {
            // Progress is set to the full count, so the entry is done before it is announced.
            a.Progress = a.Count;
            Submit(a);
        });
    }

    public void ResetAchievables(AchievableTag[] tags)
    {
        // Tutorials are included too. Distinct keeps the current tutorial quest, which is also in
        // m_Tutorials, from being reset twice.
        m_Trophies.Concat(m_Tutorials).Concat(new[] { m_CurrentQuest, m_DailyQuest }).Where(a => a != null && tags.Contains(a.Tag)).Distinct().ToList().ForEach(a => a.Reset());
    }

    private IEnumerable<AchievableEntity> GetActiveAchievables()
    {
        // Tutorials count only while one is the current quest. Distinct keeps a quest held twice
        // from being counted twice.
        return m_Trophies.Concat(new[] { m_CurrentQuest, m_DailyQuest }.Where(q => q != null)).Distinct();
    }

    private QuestEntity FindPendingTutorial()
    {
        int level = MarketLevel;
        // Tutorials with MarketLevel 0 never come up. The first open one in list order is taken.
        return m_Tutorials.FirstOrDefault(t => t.IsPending && t.MarketLevel > 0 && t.MarketLevel <= level);
    }

    // NOTE: A fresh quest of the Quests data open at the market's level, another than the given ones where possible.
    private QuestEntity CreateQuest(params QuestEntity[] others)
    {
        int level = MarketLevel;
        List<QuestEntity> open = ResourceManager.GetInstance().GetScriptable<QuestListScriptable>(ResourceManager.SCRIPTABLE_QUESTS).Data.Items.Where(q => q.MarketLevel <= level).ToList();
        // Quests sharing Tag and SubTag with a given quest are left out. If that leaves none, any
        // open quest may repeat.
        List<QuestEntity> other = open.Where(q => !others.Any(o => o != null && o.Tag == q.Tag && o.SubTag == q.SubTag)).ToList();
        QuestEntity quest = Entity.Clone((other.Count > 0 ? other : open).Random());
        if (quest != null)
        {
            // The new quest starts with no progress.
            quest.Reset();
        }
        return quest;
    }

    private int GetQuestType(QuestEntity quest)
    {
        // The daily quest is compared by reference, so another instance with the same tag counts
        // as current or tutorial.
        return quest == m_DailyQuest ? QUEST_DAILY : quest.IsTutorial ? QUEST_TUTORIAL : QUEST_CURRENT;
    }

    private void RaiseQuestStarted(QuestEntity quest)
    {
        Logger.Log.General.PrintDebug("Quest started: " + quest);
        if (OnQuestStartedEvent != null)
        {
            OnQuestStartedEvent(quest, GetQuestType(quest));
        }
    }

    private void Submit(AchievableEntity achievable)
    {
        // Marked before the events are raised, so a listener that checks or counts again does not
        // announce it a second time.
        achievable.IsSubmitted = true;
        Logger.Log.General.PrintDebug("Achieved: " + achievable);

        QuestEntity quest = achievable as QuestEntity;
        if (quest != null)
        {
            if (OnQuestAchievedEvent != null)
            {
                OnQuestAchievedEvent(quest, GetQuestType(quest));
            }
        }
        else if (OnTrophyAchievedEvent != null)
        {
            OnTrophyAchievedEvent(achievable);
        }
    }

    // NOTE: Fresh copies of the data, each with the progress saved for its tag.
    private static List<T> Restore<T>(List<T> data, List<T> saved) where T : AchievableEntity
    {
        return data.Select(d =>
        {
            T achievable = Entity.Clone(d);
            // Saved progress is matched by Tag and SubTag; null entries in the save are skipped.
            T progress = saved != null ? saved.FirstOrDefault(s => s != null && s.Tag == d.Tag && s.SubTag == d.SubTag) : null;
            if (progress != null)
            {
                achievable.Progress = progress.Progress;
                achievable.IsSubmitted = progress.IsSubmitted;
                achievable.Noticed = progress.Noticed;
            }
            return achievable;
        }).ToList();
    }

    private static bool IsQuest(QuestEntity quest)
    {
        // A saved quest with tag NONE counts as no quest.
        return quest != null && quest.Tag != AchievableTag.NONE;
    }
}

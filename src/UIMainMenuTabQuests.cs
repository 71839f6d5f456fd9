/*
 * Runs the quest tab: a daily-quest panel, the current-quest panel and a dismiss button that can
 * be used once per calendar day. OnResume refills both panels, updates the dismiss button and asks
 * AchievableManager to validate both quests. Claiming a finished quest shows a reward dialog and
 * advances to the next quest. Dismissing stores the current time in PlayerPrefs and also advances.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIMainMenuTabQuests : UIMainMenuTab
{
    /// <summary>
    /// Indexes into m_Quests, which follows the order of the quest panels in the hierarchy.
    /// </summary>
    public const int DAILYQUESTPANEL = 0;

    public const int QUESTPANEL = 1;

    private UIQuestPanel[] m_Quests;

    private Lukas m_Lukas;

    private Button m_DissmissQuestButton;

    public override void Init(CanvasTag canvas, bool active = true)
    {
        m_Quests = GetComponentsInChildren<UIQuestPanel>(true);
        m_Lukas = GetComponentInChildren<Lukas>(true);
        Button[] buttons = GetComponentsInChildren<Button>(true);
        if (buttons.Length > 1)
        {
            // The dismiss button is taken by its position among child buttons (including
            // inactive), so reordering buttons changes what this binds.
            m_DissmissQuestButton = buttons[2];
            m_DissmissQuestButton.onClick.RemoveAllListeners();
            m_DissmissQuestButton.onClick.AddListener(DismissQuest);
            UpdateDismissButton();
        }
        base.Init(canvas, active);
    }

    public override void OnResume()
    {
        base.OnResume();
        SetQuests();
        UpdateDismissButton();
        AchievableManager.GetInstance().ValidateAchievable(m_Quests[QUESTPANEL].GetQuest());
        AchievableManager.GetInstance().ValidateAchievable(m_Quests[DAILYQUESTPANEL].GetQuest());
        TrackingManager.GetInstance().LogScreen(ScreenName.QUESTTAB);
    }

    public void OnQuestRewardButtonClick()
    {
        // Rewards are given only once the current quest is no longer pending. The entity is taken
        // from the panel before GetNewQuest puts the next quest into it.
        if (!AchievableManager.GetInstance().CurrentQuest.IsPending)
        {
            QuestEntity entity = Entity.Clone(m_Quests[QUESTPANEL].GetQuest());
            // A quest without a present gets the plain reward dialog; any other present size gets
            // the present reward dialog.
            if (entity.PresentSize == QuestEntity.QUEST_PRESENT_TYPE.NONE)
            {
                GameManager.GetInstance().Market.Observer.ShowQuestRewardDialogDelayed(entity);
            }
            else
            {
                GameManager.GetInstance().Market.Observer.ShowQuestPresentRewardDialogDelayed(entity);
            }
            GetNewQuest();
        }
    }

    public void SetQuests()
    {
        // The daily panel shows only when a daily quest exists and no tutorial is pending. After
        // 0.1 s, Lukas plays "Showing" while the daily quest is pending and "GoodJob" once it is
        // not.
        bool hasDailyQuest = AchievableManager.GetInstance().DailyQuest != null && !AchievableManager.GetInstance().IsPendingTutorial;
        m_Quests[DAILYQUESTPANEL].gameObject.SetActive(hasDailyQuest);
        if (hasDailyQuest)
        {
            m_Quests[DAILYQUESTPANEL].SetQuest(AchievableManager.GetInstance().DailyQuest, true);
            Invoke(AchievableManager.GetInstance().DailyQuest.IsPending ? "SetLukasHelp" : "SetLukasCheer", 0.1f);
        }
        bool hasCurrentQuest = AchievableManager.GetInstance().CurrentQuest != null;
        if (hasCurrentQuest)
        {
            m_Quests[QUESTPANEL].SetQuest(AchievableManager.GetInstance().CurrentQuest, false);
            m_Quests[QUESTPANEL].Statusbar.Button.onClick.RemoveAllListeners();
            m_Quests[QUESTPANEL].Statusbar.Button.onClick.AddListener(OnQuestRewardButtonClick);
        }
    }

    private void DismissQuest()
    {
        // During the tutorial dismissing is ignored, and UpdateDismissButton keeps the button
        // hidden.
        if (Tutorial.GetInstance().IsActive)
        {
            return;
        }
        // The time is stored as a tick string that UpdateDismissButton parses back. A dismiss
        // earlier today hides the button until the date changes.
        PlayerPrefs.SetString("aHQzBkQB", DateTime.Now.Ticks.ToString());
        m_DissmissQuestButton.gameObject.SetActive(false);
        TrackingManager.GetInstance().LogEvent(TrackingCategory.QUEST, TrackingAction.DELETE, TrackingLabel.QUESTID, CustomDimension.QUESTID, AchievableManager.GetInstance().CurrentQuest.ResId.ToString());
        GetNewQuest();
        Help.GetInstance().Validate(this, HelpTag.MAIN_MENU_QUEST_2, null, 1f);
    }

    private void GetNewQuest()
    {
        // Advancing to the next quest clears the "new" marker on the tab's linked toggle, when
        // there is one.
        if (LinkedToogle)
        {
            LinkedToogle.IsNew = false;
        }
        AchievableManager.GetInstance().NextQuest();
        m_Quests[QUESTPANEL].SetQuest(AchievableManager.GetInstance().CurrentQuest, false);
    }

    private void SetLukasHelp()
    {
        m_Lukas.Init("Showing");
    }

    private void SetLukasCheer()
    {
        m_Lukas.Init("GoodJob");
    }

    private void UpdateDismissButton()
    {
        // With nothing stored, "0" parses to tick 0, whose date is never today, so the button
        // shows on first use.
        string ticks = PlayerPrefs.GetString("aHQzBkQB", "0");
        DateTime dateTime = new DateTime(long.Parse(ticks));
        m_DissmissQuestButton.gameObject.SetActive(dateTime.Date != DateTime.Now.Date && !Tutorial.GetInstance().IsActive);
    }
}

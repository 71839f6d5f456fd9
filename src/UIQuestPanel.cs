using System.Linq;
using UnityEngine.UI;

// NOTE: A quest of the quests tab (the daily or the current one): header (LocalizedText "Title"), text (Text
// "Message"), reward (UIReward) and the status bar whose button collects a done quest.
public class UIQuestPanel : UIComponent
{
    private QuestEntity m_Quest;
    private LocalizedText m_Title;
    private Text m_Message;
    private UIReward m_Reward;

    public UIStatusbar Statusbar { get; private set; }

    public override void Init(CanvasTag canvas, bool active = true)
    {
        base.Init(canvas, active);
        Text[] texts = GetComponentsInChildren<Text>(true);
        m_Title = (LocalizedText)texts.First(t => t.name == "Title");
        m_Message = texts.First(t => t.name == "Message");
        m_Reward = GetComponentInChildren<UIReward>(true);
        Statusbar = GetComponentInChildren<UIStatusbar>(true);
    }

    public QuestEntity GetQuest()
    {
        return m_Quest;
    }

    public void SetQuest(QuestEntity quest, bool daily)
    {
        m_Quest = quest;
        if (daily)
        {
            m_Title.Key = "ui_main_menu_quests_daily_title";
        }
        else if (quest.IsTutorial)
        {
            m_Title.Key = "ui_main_menu_quests_tutorial_title";
        }
        else
        {
            m_Title.text = quest.GetTitle();
        }
        m_Message.text = quest.GetMessage();
        m_Reward.SetReward(quest);
        Statusbar.SetState(!quest.IsPending, daily && !quest.IsPending ? LanguageManager.GetInstance().GetString("ui_main_menu_quests_already_done") : null);
    }
}

/*
 * Announces a newly achievable quest, showing a header, the quest message and its reward. The
 * first button reports BUTTON_BACKGROUND and the second reports BUTTON_POSITIVE. The canvas Init
 * binds the widgets by hierarchy order and by the names "icon" and "quest", and the quest Init
 * then fills them through SetQuest.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIDialogQuest : UIDialog
{
    public const int BUTTON_POSITIVE = 1;

    private Text m_TextHeader;
    private Image m_ImageHeaderIcon;
    private Text m_TextMessage;
    private UIReward m_Reward;

    public QuestEntity Quest { get; private set; }

    public override void Init(CanvasTag canvas, bool active = true)
    {
        base.Init(canvas, active);
        m_Buttons = GetComponentsInChildren<Button>().ToList();
        m_Buttons.ForEach(b => b.onClick.RemoveAllListeners());
        m_Buttons[0].onClick.AddListener(() => OnButtonClick(BUTTON_BACKGROUND));
        m_Buttons[1].onClick.AddListener(() => OnButtonClick(BUTTON_POSITIVE));
        // The header is the first active Text in the whole dialog, while the message is the first
        // Text under the child named "quest", inactive ones included.
        Text[] texts = GetComponentsInChildren<Text>();
        m_TextHeader = texts[0];
        Image[] images = GetComponentsInChildren<Image>();
        m_ImageHeaderIcon = images.FirstOrDefault(i => i.name.ToLower() == "icon");
        RectTransform[] transforms = GetComponentsInChildren<RectTransform>(true);
        RectTransform quest = transforms.FirstOrDefault(t => t.name.ToLower() == "quest");
        Text[] questTexts = quest.GetComponentsInChildren<Text>(true);
        m_TextMessage = questTexts[0];
        m_Reward = quest.GetComponentInChildren<UIReward>(true);
    }

    public virtual void Init(QuestEntity quest, DialogManager.OnDialogClickListener listener, bool cancelable = true)
    {
        // Calls the base Init with passive mode off, destroy-on-dismiss off and UI sensitivity on,
        // then fills the content and plays the open sound.
        Init(listener, cancelable, false, false, true);
        SetQuest(quest);
        SoundManager.GetInstance().Play(SoundTag.FX_UI_OPEN);
    }

    private void SetQuest(QuestEntity quest)
    {
        Quest = quest;
        m_ImageHeaderIcon.sprite = SpriteLoader.GetInstance().TryGetSprite("Textures/UI/ui_icon_dialog_quest");
        m_TextHeader.text = LanguageManager.GetInstance().GetString("dialog_achievable_quest_new_title");
        // The message text and the reward slot both come from the quest itself, and the header
        // icon and title are fixed for every quest.
        m_TextMessage.text = quest.GetMessage();
        m_Reward.SetReward(quest);
    }
}

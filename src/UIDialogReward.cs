/*
 * Shows a reward dialog in one of two layouts: a trophy group with a message and two icons, or a
 * reward group with a message and a row of UIReward slots. Init(CanvasTag) finds the groups,
 * texts, icons and slots once, by child name and child order. The other Init overloads then pick a
 * layout, set Type, fill the slots through SetReward and, in most cases, play an announcement
 * sound. While the dialog is visible, an effect spins every frame, and a delayed call presses the
 * positive button after eight seconds. Clicking credits each stored Quantity through CashManager
 * unless Type is TYPE_TROPHY.
 */
using System.Linq;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;

public class UIDialogReward : UIDialog
{
    public const int BUTTON_POSITIVE = 1;

    public const int TYPE_TROPHY = 0;
    public const int TYPE_QUEST = 1;
    public const int TYPE_SPECIAL_EVENT = 2;

    private const float EFFECT_SPEED = 20;
    private const float AUTO_DISMISS_SECONDS = 8f;

    private RectTransform[] m_Group = new RectTransform[2];
    private Text[] m_TextMessage = new Text[2];
    private Text[] m_TextHint = new Text[2];
    /// <summary>
    /// Index 0 of m_Group, m_TextMessage and m_TextHint belongs to the trophy layout and index 1 to
    /// the reward layout. Both m_ImageIcon entries come from the trophy group: entry 0 is the
    /// trophy icon and entry 1 is the decor icon.
    /// </summary>
    private Image[] m_ImageIcon = new Image[2];

    /// <summary>
    /// These slots are found under the reward group, and their count caps how many quantities
    /// SetReward(Quantity[]) can show.
    /// </summary>
    private UIReward[] m_Rewards;

    private Transform m_Effect;

    /// <summary>
    /// These quantities are paid out on click. The full array passed to SetReward is kept, before
    /// trimming, so five quantities with three slots show three but credit all five.
    /// SetReward(PresentTag) sets this to null.
    /// </summary>
    private Quantity[] m_Reward;
    
    /// <summary>
    /// Starts at 0, and only SetReward(PresentTag) changes it.
    /// </summary>
    private PresentTag m_PresentTag = 0;

    /// <summary>
    /// True only while the dialog is visible, so a delayed ValidateAutoDismiss that fires after
    /// hiding does nothing.
    /// </summary>
    private bool m_PendingAutoDismiss;

    public int Type
    {
        get;
        private set;
    }

    public Quantity[] Reward
    {
        get
        {
            return m_Reward;
        }
    }

    public PresentTag PresentTag
    {
        get
        {
            return m_PresentTag;
        }
    }

    public override void Init(CanvasTag canvas, bool active = true)
    {
        base.Init(canvas, active);

        // Inactive buttons are not included here. Existing listeners are removed first so that a
        // repeated Init does not stack handlers. Button 0 becomes the positive button.
        m_Buttons = GetComponentsInChildren<Button>().ToList();
        m_Buttons.ForEach(b => b.onClick.RemoveAllListeners());

        m_Buttons[0].onClick.AddListener(() =>
        {
            OnButtonClick(UIDialogReward.BUTTON_POSITIVE);
        });

        // Inactive children are included so that a hidden group is still found. Names are compared
        // in lowercase, so "Trophy" matches "trophy".
        RectTransform[] rectTransforms = GetComponentsInChildren<RectTransform>(true);
        m_Group[0] = rectTransforms.FirstOrDefault(t => t.name.ToLower() == "trophy");
        m_Group[1] = rectTransforms.FirstOrDefault(t => t.name.ToLower() == "reward");
        m_Effect = rectTransforms.FirstOrDefault(t => t.name.ToLower() == "effect");

        // This relies on child order: in each group the first Text is the message and the second
        // is the hint.
        Text[] textTrophy = m_Group[0].GetComponentsInChildren<Text>(true);
        m_TextMessage[0] = textTrophy[0];
        m_TextHint[0] = textTrophy[1];

        Text[] textReward = m_Group[1].GetComponentsInChildren<Text>(true);
        m_TextMessage[1] = textReward[0];
        m_TextHint[1] = textReward[1];

        Image[] imageTrophy = m_Group[0].GetComponentsInChildren<Image>(true);
        m_ImageIcon[0] = imageTrophy[0];
        m_ImageIcon[1] = imageTrophy[1];

        m_Rewards = m_Group[1].GetComponentsInChildren<UIReward>(true);
    }

    public virtual void Init(AchievableEntity achievable, DialogManager.OnDialogClickListener listener, bool cancelable = true)
    {
        Init(listener, cancelable, false, false, true);

        SetAchievable(achievable);

        // play reward announcement
        Singleton<SoundManager>.GetInstance().Play(SoundTag.FX_UI_QUEST_DONE);
    }

    public virtual void Init(SpecialEvent specialEvent, DialogManager.OnDialogClickListener listener, bool cancelable = true)
    {
        Init(listener, cancelable, false, false, true);

        SetSpecialEvent(specialEvent);

        // play reward announcement
        Singleton<SoundManager>.GetInstance().Play(SoundTag.FX_UI_QUEST_DONE);
    }

    /// <summary>
    /// The rewards are stored through SetReward so that the click credits them. The visible slots
    /// are then replaced by a single gift icon with present number 1, so the player sees one
    /// present while every quantity is paid.
    /// </summary>
    public virtual void Init(Quantity[] rewards, DialogManager.OnDialogClickListener listener, bool cancelable = true)
    {
        Init(listener, cancelable, false, false, true);

        Type = TYPE_SPECIAL_EVENT;
        m_Group[0].gameObject.SetActive(false);
        m_Group[1].gameObject.SetActive(true);

        SetReward(rewards);

        Sprite spriteGift = Singleton<SpriteLoader>.GetInstance().TryGetSprite(string.Format("{0}{1}", "Textures/UI/ui_icon_present_", 1));
        for (int i = 0; i < m_Rewards.Length; i++)
        {
            m_Rewards[i].gameObject.SetActive(i == 0);
        }

        m_Rewards[0].SetReward(spriteGift, 1);

        // The string is formatted with no arguments, so the localized text is used as it is.
        m_TextMessage[1].text = string.Format(LanguageManager.GetInstance().GetString("ui_code_hunter_reward_message"));

        // play reward announcement
        Singleton<SoundManager>.GetInstance().Play(SoundTag.FX_UI_QUEST_DONE);
    }

    /// <summary>
    /// SetReward(PresentTag) clears m_Reward, so clicking credits nothing here; callers read
    /// PresentTag instead. Unlike the other overloads, this one plays no sound.
    /// </summary>
    public virtual void Init(PresentTag presentSize, SpecialEvent specialEvent, DialogManager.OnDialogClickListener listener, bool cancelable = true)
    {
        Init(listener, cancelable, false, false, true);

        Type = TYPE_SPECIAL_EVENT;
        m_Group[0].gameObject.SetActive(false);
        m_Group[1].gameObject.SetActive(true);

        m_TextMessage[1].text = string.Format(LanguageManager.GetInstance().GetString("dialog_special_event_success_message"),specialEvent.GetTitle());
        SetReward(presentSize);
    }

    public void Update()
    {
        if (IsActive)
        {
            if (m_Effect != null)
            {
                // The effect turns 20 degrees per second about the z axis, for example 0.5 degrees
                // in a 25 ms frame.
                m_Effect.transform.Rotate(Vector3.forward, Time.deltaTime * EFFECT_SPEED);
            }
        }
    }

    public override void OnVisibilityChanged(bool visible)
    {
        // Showing the dialog schedules the auto-dismiss 8 seconds later. Hiding it calls
        // CancelInvoke, which cancels every pending Invoke on this behaviour.
        base.OnVisibilityChanged(visible);
        m_PendingAutoDismiss = visible;
        if (visible)
        {
            Invoke("ValidateAutoDismiss", AUTO_DISMISS_SECONDS);
        }
        else
        {
            CancelInvoke();
        }
    }

    /// <summary>
    /// The collect sound plays first, then base click handling runs, and then the rewards are paid.
    /// Only TYPE_QUEST and TYPE_SPECIAL_EVENT with a stored reward pay out, and null entries are
    /// skipped.
    /// </summary>
    public override void OnButtonClick(int id)
    {
        Singleton<SoundManager>.GetInstance().Play(SoundTag.FX_UI_COLLECT);
        base.OnButtonClick(id);

        // exclude achievables, as those couldn't be collected twice
        if (Type != TYPE_TROPHY && !m_Reward.NullOrEmpty())
        {
            m_Reward.ToList().ForEach(delegate (Quantity quantity) {
                if (quantity != null)
                {
                    CashManager.GetInstance().DoTransaction(quantity.Currency, quantity.Amount);
                }
            });
        }
    }

    /// <summary>
    /// This acts exactly like a positive click, including paying out the rewards.
    /// </summary>
    private void ValidateAutoDismiss()
    {
        if (m_PendingAutoDismiss)
        {
            OnButtonClick(BUTTON_POSITIVE);
        }
    }

    /// <summary>
    /// A QuestEntity gets the reward layout; any other achievable gets the trophy layout.
    /// </summary>
    private void SetAchievable(AchievableEntity achievable)
    {
        if(achievable is QuestEntity)
        {
            SetQuest((QuestEntity)achievable);
        }else
        {
            SetTrophy(achievable);
        }
    }

    private void SetTrophy(AchievableEntity trophy)
    {
        Type = TYPE_TROPHY;

        m_Group[0].gameObject.SetActive(true);
        m_Group[1].gameObject.SetActive(false);

        m_TextMessage[0].text = string.Format(LanguageManager.GetInstance().GetString("dialog_achievable_trophy_message"), trophy.GetTitle());
        m_ImageIcon[0].sprite = trophy.GetIcon(true);

        // The decor is looked up by the trophy's tag. If one is found, its lowercase ID builds the
        // icon path, for example ID "Fountain" gives "Textures/UI/ui_icon_fountain". Otherwise the
        // icon's parent is hidden.
        DecorEntity decor = Singleton<EntityLoader>.GetInstance().TryGetDecor(trophy.Tag);
        if (decor != null)
        {
            string path = "Textures/UI/ui_icon_" + decor.ID.ToLower();
            m_ImageIcon[1].sprite = Singleton<SpriteLoader>.GetInstance().TryGetSprite(path);

            m_ImageIcon[1].transform.parent.gameObject.SetActive(true);
        }
        else
        {
            m_ImageIcon[1].transform.parent.gameObject.SetActive(false);
        }
    }

    private void SetQuest(QuestEntity quest)
    {
        Type = TYPE_QUEST;

        m_Group[0].gameObject.SetActive(false);
        m_Group[1].gameObject.SetActive(true);

        // This is a reference comparison with the manager's current daily quest. The daily message
        // takes no title.
        bool daily = quest == Singleton<AchievableManager>.GetInstance().DailyQuest;
        string message = daily ? LanguageManager.GetInstance().GetString("dialog_achievable_quest_daily_message") : string.Format(LanguageManager.GetInstance().GetString("dialog_achievable_quest_message"), quest.GetTitle());
        m_TextMessage[1].text = message;
       
        SetReward(quest.Quantity);
    }

    private void SetSpecialEvent(SpecialEvent specialEvent)
    {
        Type = TYPE_SPECIAL_EVENT;

        m_Group[0].gameObject.SetActive(false);
        m_Group[1].gameObject.SetActive(true);

        m_TextMessage[1].text = string.Format(LanguageManager.GetInstance().GetString("dialog_special_event_success_message"), specialEvent.GetTitle());

        // NONE means the event pays quantities; any other tag shows a present icon instead.
        PresentTag eventTag = specialEvent.GetPresentTag();
        if(eventTag == PresentTag.NONE)
        {
            SetReward(specialEvent.GetReward());
        }
        else
        {
            SetReward(eventTag);
        }
    }

    /// <summary>
    /// A null or empty input becomes one null entry, so slot 0 stays visible. Longer inputs are cut
    /// to the slot count. Spacing tightens with more items: two found gives -400, three gives -300,
    /// anything else gives 0. For example, two quantities and three slots turn on slots 0 and 1,
    /// turn off slot 2, and set the spacing to -400.
    /// </summary>
    private void SetReward(params Quantity[] quantites)
    {
        m_Reward = quantites;
        int count = m_Rewards.Length;
        if (quantites.NullOrEmpty())
        {
            quantites = new Quantity[1];
        }
        else if (quantites.Length > count)
        {
            quantites = quantites.Take(count).ToArray();
        }

        int found = quantites.Length;

        for (int i = 0; i < count; i++)
        {
            if (found > i)
            {
                m_Rewards[i].gameObject.SetActive(true);
                m_Rewards[i].SetReward(quantites[i]);
            }
            else
            {
                m_Rewards[i].gameObject.SetActive(false);
            }
        }

        // This assumes that every slot shares one parent that carries a HorizontalLayoutGroup.
        HorizontalLayoutGroup group = m_Rewards[0].transform.parent.GetComponent<HorizontalLayoutGroup>();
        group.spacing = found == 2 ? -400 : found == 3 ? -300 : 0;
    }

    private void SetReward(PresentTag presentSize)
    {
        // The tag's integer value completes the path, so a value of 2 loads
        // "Textures/UI/ui_icon_present_2". Only slot 0 shows, with an amount of 1.
        Sprite spriteGift = Singleton<SpriteLoader>.GetInstance().TryGetSprite(string.Format("{0}{1}", "Textures/UI/ui_icon_present_", (int)presentSize));
        for(int i = 0; i < m_Rewards.Length; i++)
        {
            m_Rewards[i].gameObject.SetActive(i == 0);
        }

        m_Rewards[0].SetReward(spriteGift, 1);

        m_Reward = null;
        m_PresentTag = presentSize;
    }
};

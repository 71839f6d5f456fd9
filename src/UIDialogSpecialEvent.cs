/*
 * Shows a special event's title, message, icon, countdown and rewards. TYPE_START shows a start
 * button before the event runs; TYPE_RUNNING shows a positive button while it runs.
 * Init(CanvasTag) collects the buttons, texts and slots once, and Init(event, type, ...) stores
 * the event and calls Invalidate to fill the view. While visible, the dialog follows
 * SpecialEventManager's timer event to refresh the countdown, and it unsubscribes when hidden.
 * Cancelling maps to the start or positive button, depending on Type.
 */
using System.Linq;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine;

public class UIDialogSpecialEvent : UIDialog
{
    public const int BUTTON_POSITIVE = 1;
    public const int BUTTON_START = 2;

    public const int TYPE_START = 1;
    public const int TYPE_RUNNING = 2;

    private LocalizedText m_TextHeader;
    private Image m_ImageHeaderIcon;
    private UITimer m_CountdownBar;
    private UIReward[] m_Rewards;
    private LocalizedText m_TextMessage;

    private SpecialEvent m_SpecialEvent;
    private Transform m_Flag;

    public int Type
    {
        get;
        private set;
    }

    public Quantity[] Reward
    {
        get;
        private set;
    }

    public override void Init(CanvasTag canvas, bool active = true)
    {
        base.Init(canvas, active);

        // The second button found is dropped before wiring, so the indices shift: 0 is the
        // background, 1 positive and 2 start. Listeners are cleared only on the buttons that
        // remain.
        m_Buttons = GetComponentsInChildren<Button>().ToList();
        m_Buttons.Remove(m_Buttons[1]);
        m_Buttons.ForEach(b => b.onClick.RemoveAllListeners());

        m_Buttons[0].onClick.AddListener(() =>
        {
            OnButtonClick(BUTTON_BACKGROUND);
        });

        m_Buttons[1].onClick.AddListener(() =>
        {
            OnButtonClick(BUTTON_POSITIVE);
        });

        m_Buttons[2].onClick.AddListener(() =>
        {
            OnButtonClick(BUTTON_START);
        });

        // Only active children are searched, and the first LocalizedText in hierarchy order is
        // taken as the header.
        LocalizedText[] texts = GetComponentsInChildren<LocalizedText>();
        m_TextHeader = texts[0];

        Image[] images = GetComponentsInChildren<Image>();
        m_ImageHeaderIcon = images.FirstOrDefault(i => i.name.ToLower() == "icon");

        RectTransform[] rectTransforms = GetComponentsInChildren<RectTransform>(true);
        m_TextMessage = rectTransforms.FirstOrDefault(t => t.name.ToLower() == "message").GetComponent<LocalizedText>();
        m_CountdownBar = GetComponentInChildren<UITimer>();
        m_Rewards = GetComponentsInChildren<UIReward>().ToArray();
        // "Flag" is matched case-sensitively, and First throws InvalidOperationException when no
        // child has that name.
        m_Flag = rectTransforms.First(t => t.name.Equals("Flag"));

    }

    public virtual void Init(SpecialEvent specialEvent, int type, DialogManager.OnDialogClickListener listener, bool cancelable = true)
    {
        Init(listener, cancelable, true);

        m_SpecialEvent = specialEvent;
        Type = type;

        Invalidate();
    }

    public override void OnVisibilityChanged(bool visible)
    {
        base.OnVisibilityChanged(visible);

        if (visible)
        {
            if (m_SpecialEvent != null)
            {
                // Before the start, the countdown shows the event's full duration; while running,
                // it shows the manager's remaining time.
                if (Type == TYPE_START)
                {
                    UpdateCountdown(m_SpecialEvent);
                }
                else if (Type == TYPE_RUNNING)
                {
                    UpdateCountdown(Singleton<SpecialEventManager>.GetInstance().Remaining);
                }
            }

            // This subscription is paired with the unsubscribe in the hide branch.
            Singleton<SpecialEventManager>.GetInstance().OnSpecialEventTimerEvent += OnSpecialEventTimerEvent;
        }
        else
        {
            Singleton<SpecialEventManager>.GetInstance().OnSpecialEventTimerEvent -= OnSpecialEventTimerEvent;
        }
    }

    public override void OnCancel()
    {
        base.OnCancel();

        // Cancelling counts as pressing start for TYPE_START and as the positive button otherwise.
        OnButtonClick(Type == TYPE_START ? BUTTON_START : BUTTON_POSITIVE);
    }

    private void OnSpecialEventTimerEvent(SpecialEvent specialEvent, float time, float duration)
    {
        // time on specialEvent is the elapsed time, so we need to subtract from duration to get remaining time
        UpdateCountdown(duration - time);
    }

    private void Invalidate()
    {
        m_TextHeader.text = m_SpecialEvent.GetTitle();
        m_TextMessage.text = m_SpecialEvent.GetMessage();
        m_ImageHeaderIcon.sprite = m_SpecialEvent.GetIcon();

        // Button 2 (start) shows only for TYPE_START, and button 1 (positive) shows in every other
        // case.
        m_Buttons[2].gameObject.SetActive(Type == TYPE_START);
        m_Buttons[1].gameObject.SetActive(!(Type == TYPE_START));
        m_CountdownBar.gameObject.SetActive(true);

        PresentTag presentTag = m_SpecialEvent.GetPresentTag();
        Debug.Log("presentTag: " + presentTag);
        if (presentTag == PresentTag.NONE)
        {
            SetReward(m_SpecialEvent.GetReward());
        }
        else
        {
            SetReward(presentTag);
        }

        // The tag is compared by enum order against CODE_HUNTER_EVENT. The hint flag is cleared
        // once shown, so a later Invalidate hides the flag.
        bool showHint = m_SpecialEvent.GetTag() >= SpecialEventTag.CODE_HUNTER_EVENT && m_SpecialEvent.GetTag().IsHintAcive();
        if(showHint)
        {
            m_SpecialEvent.GetTag().SetHintActive(false);
        }
        SetFlagEnabled(showHint);
    }

    private void UpdateCountdown(SpecialEvent specialEvent)
    {
        UpdateCountdown(specialEvent.GetDuration());
    }

    private void UpdateCountdown(float remaining)
    {
        // The cast truncates, so 12.9 seconds shows as 12.
        m_CountdownBar.Time = (int)remaining;
    }

    /// <summary>
    /// Reward keeps the full array. At most two slots show, whatever the slot count, and a null or
    /// empty input shows one slot with a null quantity. For example, three quantities and three
    /// slots show two slots and hide the third.
    /// </summary>
    private void SetReward(params Quantity[] quantites)
    {
        Debug.Log("SetRward: " + quantites);

        Reward = quantites;

        if (quantites.NullOrEmpty())
        {
            quantites = new Quantity[1];
        }
        else if (quantites.Length > 2)
        {
            quantites = quantites.Take(2).ToArray();
        }

        for (int i = 0; i < m_Rewards.Length; i++)
        {
            if (quantites.Length > i)
            {
                m_Rewards[i].gameObject.SetActive(true);
                m_Rewards[i].SetReward(quantites[i]);
            }
            else
            {
                m_Rewards[i].gameObject.SetActive(false);
            }
        }
    }

    private void SetReward(PresentTag presentSize)
    {
        Debug.Log("SetReward PresentTag: " + presentSize);
        // The present goes into slot 0 only, and every other slot is hidden.
        m_Rewards[0].gameObject.SetActive(true);
        m_Rewards[0].SetReward(presentSize);
        for (int i = 1; i < m_Rewards.Length; i++)
        {
            m_Rewards[i].gameObject.SetActive(false);
        }
    }

    private void SetFlagEnabled(bool enabled)
    {
        m_Flag.gameObject.SetActive(enabled);
    }
}

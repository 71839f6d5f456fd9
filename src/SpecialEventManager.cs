using System;
using System.Linq;
using UnityEngine;

// NOTE: Starts the market's special events: one at a time, a random one when the MarketObserver finds the interval
// (by market level, or as set by the cheat) passed since the market opened and since the latest event ended, or a
// given one (cheat, debug). A started event announces itself in the start dialog (with what it pays) and runs once
// that is dismissed; at a successful end the reward dialog pays (a present follows where the event gives one), a
// failed event says so and opens its present if it gives one anyway. Leaving the market cancels the current event.
public class SpecialEventManager : Singleton<SpecialEventManager>
{
    public delegate void OnSpecialEventListener(SpecialEvent specialEvent);

    public delegate void OnSpecialEventTimerListener(SpecialEvent specialEvent, float time, float duration);

    private const float INTERVAL_BASE_SECONDS = 600f;
    private const float INTERVAL_STEP_SECONDS = 30f;
    private const string ICON_FAIL = "Textures/UI/ui_icon_dialog_lukas_sad";

    private SpecialEvent m_CurrentEvent;
    private float m_IntervalSeconds = -1f;
    private bool m_IsCancelling;

    public event OnSpecialEventListener OnSpecialEventStartEvent;
    public event OnSpecialEventListener OnSpecialEventEndEvent;
    public event OnSpecialEventListener OnSpecialEventProgressEvent;
    public event OnSpecialEventTimerListener OnSpecialEventTimerEvent;

    public SpecialEvent CurrentEvent
    {
        get { return m_CurrentEvent; }
    }

    public bool IsRunning
    {
        get { return m_CurrentEvent != null && m_CurrentEvent.IsRunning; }
    }

    public float Remaining
    {
        get { return m_CurrentEvent != null ? m_CurrentEvent.Remaining : 0f; }
    }

    public float LatestEventEndTime { get; set; }

    // The pause between two events: shorter in bigger markets, unless set (cheat "event timer").
    public float IntervalSeconds
    {
        get
        {
            if (m_IntervalSeconds >= 0f)
            {
                return m_IntervalSeconds;
            }

            Market market = Singleton<GameManager>.GetInstance().Market;
            int level = market != null ? market.Level : 1;
            return INTERVAL_BASE_SECONDS - INTERVAL_STEP_SECONDS * (level - 1);
        }
        set { m_IntervalSeconds = value; }
    }

    public bool IsProductEventActive
    {
        get { return IsRunning && m_CurrentEvent.GetEventProduct() != null; }
    }

    public bool IsEventRunning(SpecialEventTag tag)
    {
        return IsRunning && m_CurrentEvent.GetTag() == tag;
    }

    public ProductEntity GetEventProduct()
    {
        return m_CurrentEvent != null ? m_CurrentEvent.GetEventProduct() : null;
    }

    public void StartEvent()
    {
        bool codeHunter = Singleton<GameManager>.GetInstance().UseCodeHunter;
        SpecialEventTag[] tags = ((SpecialEventTag[])Enum.GetValues(typeof(SpecialEventTag)))
            .Where(t => t != SpecialEventTag.CODE_HUNTER_EVENT || codeHunter)
            .ToArray();

        StartEvent(tags.Random());
    }

    public void StartEvent(SpecialEventTag tag)
    {
        CancelEvent();

        Logger.Log.General.PrintDebug("SpecialEventManager: start " + tag);

        GameObject holder = new GameObject("SpecialEvent_" + tag);
        holder.transform.SetParent(transform, false);

        m_CurrentEvent = CreateEvent(holder, tag);
        if (m_CurrentEvent == null)
        {
            Destroy(holder);
            return;
        }
        m_CurrentEvent.Init();

        SpecialEvent specialEvent = m_CurrentEvent;
        Singleton<DialogManager>.GetInstance().CreateSpecialEventDialog(specialEvent, UIDialogSpecialEvent.TYPE_START, (dialog, id) => BeginEvent(specialEvent));
    }

    // Ends the current event without result (market upgrade, scene change); an event not yet begun is dropped.
    public void CancelEvent()
    {
        if (m_CurrentEvent == null)
        {
            return;
        }

        SpecialEvent specialEvent = m_CurrentEvent;
        if (specialEvent.IsRunning)
        {
            m_IsCancelling = true;
            try
            {
                specialEvent.OnEnd(false);
            }
            finally
            {
                m_IsCancelling = false;
            }
        }
        else
        {
            m_CurrentEvent = null;
            Destroy(specialEvent.gameObject);
        }
    }

    private void BeginEvent(SpecialEvent specialEvent)
    {
        if (specialEvent != m_CurrentEvent || specialEvent.IsRunning)
        {
            return;
        }

        specialEvent.OnStart();

        if (OnSpecialEventStartEvent != null)
        {
            OnSpecialEventStartEvent(specialEvent);
        }

        OnEventTimer(specialEvent, 0f, specialEvent.GetDuration());
    }

    public void OnEventProgress(SpecialEvent specialEvent)
    {
        if (OnSpecialEventProgressEvent != null)
        {
            OnSpecialEventProgressEvent(specialEvent);
        }
    }

    public void OnEventTimer(SpecialEvent specialEvent, float time, float duration)
    {
        if (OnSpecialEventTimerEvent != null)
        {
            OnSpecialEventTimerEvent(specialEvent, time, duration);
        }
    }

    public void OnEventEnd(SpecialEvent specialEvent)
    {
        if (specialEvent != m_CurrentEvent)
        {
            return;
        }

        Logger.Log.General.PrintDebug("SpecialEventManager: end " + specialEvent);

        m_CurrentEvent = null;
        LatestEventEndTime = Time.time;

        if (OnSpecialEventEndEvent != null)
        {
            OnSpecialEventEndEvent(specialEvent);
        }

        if (!m_IsCancelling)
        {
            ShowResult(specialEvent);
        }

        Destroy(specialEvent.gameObject);
    }

    private void ShowResult(SpecialEvent specialEvent)
    {
        PresentTag present = specialEvent.GetPresentTag();
        DialogManager.OnDialogClickListener openPresent = (dialog, id) =>
        {
            if (present != PresentTag.NONE)
            {
                Singleton<DialogManager>.GetInstance().CreatePresentDialog(present);
            }
        };

        if (specialEvent.IsSuccessful)
        {
            // the reward dialog pays the quantities; a present is opened (and paid) after it
            Singleton<DialogManager>.GetInstance().CreateRewardDialog(specialEvent, openPresent);
            return;
        }

        // a failed event pays only its present (if it gives one either way)
        LanguageManager language = LanguageManager.GetInstance();
        Singleton<DialogManager>.GetInstance().CreateDualDialog(language.GetString(ResourceManager.STRING_DIALOG_SPECIAL_EVENT_FAIL_TITLE),
            language.GetString(ResourceManager.STRING_DIALOG_SPECIAL_EVENT_FAIL_MESSAGE),
            UIDialogDual.MODE_POSTIVE,
            SoundTag.FX_UI_NOTIFICATION_ERROR,
            ICON_FAIL,
            openPresent);
    }

    private SpecialEvent CreateEvent(GameObject holder, SpecialEventTag tag)
    {
        switch (tag)
        {
            case SpecialEventTag.PUG_HUNT:
                return holder.AddComponent<PugHunt>();
            case SpecialEventTag.TREASURE_HUNT:
                return holder.AddComponent<TreasureHunt>();
            case SpecialEventTag.CLEANING_DAY:
                return holder.AddComponent<CleaningDay>();
            case SpecialEventTag.SCREEN_POLLUTION:
                return holder.AddComponent<ScreenPollution>();
            case SpecialEventTag.RUSH_HOUR:
                return holder.AddComponent<RushHour>();
            case SpecialEventTag.SHOPPING_SPREE:
                return holder.AddComponent<ShoppingSpree>();
            case SpecialEventTag.TOMBOLA:
                return holder.AddComponent<Tombola>();
            case SpecialEventTag.CARNEVAL:
                return holder.AddComponent<Carneval>();
            case SpecialEventTag.CODE_HUNTER_EVENT:
                return holder.AddComponent<CodeHunterEvent>();
        }

        return null;
    }

}

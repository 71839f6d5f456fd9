using System.Collections;
using UnityEngine;

// NOTE: A special event of the market, made and started by the SpecialEventManager: Init prepares it (Count is its
// goal), OnStart runs it and its timer ticks once a second (OnTimerUpdate) up to its duration (OnTimerExpiration);
// Progress reaching Count ends it with success. OnEnd is the one way out (timer, goal, cheat, cancel): it hands the
// event back to the manager, which tells the listeners and pays the reward.
public abstract class SpecialEvent : MonoBehaviour
{
    private const float TIMER_INTERVAL_SECONDS = 1f;

    private int m_Progress;
    private float m_Time;
    private float m_Duration;

    public int Count { get; set; }

    public int Progress
    {
        get { return m_Progress; }
        set
        {
            m_Progress = value;

            if (!IsRunning)
            {
                return;
            }

            Manager.OnEventProgress(this);

            if (Count > 0 && m_Progress >= Count)
            {
                OnEnd(true);
            }
        }
    }

    public bool IsRunning { get; private set; }

    public bool IsSuccessful { get; private set; }

    public virtual bool HasProgress
    {
        get { return true; }
    }

    public float Remaining
    {
        get { return Mathf.Max(0f, m_Duration - m_Time); }
    }

    protected int MarketLevel
    {
        get { return Singleton<GameManager>.GetInstance().Market.Level; }
    }

    private SpecialEventManager Manager
    {
        get { return Singleton<SpecialEventManager>.GetInstance(); }
    }

    public abstract SpecialEventTag GetTag();

    public virtual void Init()
    {
        Count = 0;
        m_Progress = 0;
        m_Time = 0f;
        m_Duration = GetTag().GetDuration(MarketLevel);
        IsRunning = false;
        IsSuccessful = false;
    }

    public virtual void OnStart()
    {
        IsRunning = true;
        StartCoroutine(TimerRoutine());
    }

    public virtual void OnEnd(bool success)
    {
        if (!IsRunning)
        {
            return;
        }

        IsRunning = false;
        IsSuccessful = success;
        CancelInvoke();

        Manager.OnEventEnd(this);
    }

    public virtual void OnTimerUpdate(float time, float duration)
    {
        Manager.OnEventTimer(this, time, duration);
    }

    public virtual void OnTimerExpiration()
    {
        OnEnd(Count > 0 && Progress >= Count);
    }

    public virtual PresentTag GetPresentTag()
    {
        return PresentTag.NONE;
    }

    public virtual Quantity[] GetReward()
    {
        return null;
    }

    // The product customers are keen on while the event runs (product events), else null.
    public virtual ProductEntity GetEventProduct()
    {
        return null;
    }

    public float GetDuration()
    {
        return m_Duration;
    }

    public string GetTitle()
    {
        return LanguageManager.GetInstance().GetString(string.Format(ResourceManager.STRING_DIALOG_SPECIAL_EVENT_TITLE, (int)GetTag()));
    }

    public string GetMessage()
    {
        return LanguageManager.GetInstance().GetString(string.Format(ResourceManager.STRING_DIALOG_SPECIAL_EVENT_MESSAGE, (int)GetTag()));
    }

    public string GetIconPath()
    {
        return string.Format(ResourceManager.TEXTURE_UI_ICON_SPECIAL_EVENT, (int)GetTag());
    }

    public Sprite GetIcon()
    {
        return Singleton<SpriteLoader>.GetInstance().TryGetSprite(GetIconPath());
    }

    private IEnumerator TimerRoutine()
    {
        while (IsRunning)
        {
            yield return new WaitForSeconds(TIMER_INTERVAL_SECONDS);

            if (!IsRunning)
            {
                yield break;
            }

            m_Time += TIMER_INTERVAL_SECONDS;

            if (m_Time >= m_Duration)
            {
                Manager.OnEventTimer(this, m_Duration, m_Duration);
                OnTimerExpiration();
                yield break;
            }

            OnTimerUpdate(m_Time, m_Duration);
        }
    }

    public override string ToString()
    {
        return string.Format("{0}[Progress: {1}/{2}, Time: {3}/{4}, Running: {5}]", GetTag(), Progress, Count, m_Time, m_Duration, IsRunning);
    }
}

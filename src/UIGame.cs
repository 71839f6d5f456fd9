using UnityEngine;

// NOTE: Base of the mini-game screens: started with arguments and a duration, a timer that reports each whole
// second (OnTimerPeriod) and its expiry (OnTimerExpiration), pause and resume, and an end with a result.
// A duration of 0 or less runs without expiry.
public abstract class UIGame<T, U> : UIComponent
{
    public const float TIMER_PERIOD = 1f;

    private readonly GameTimer m_Timer = new GameTimer();
    private bool m_IsStarted;

    public T[] Args { get; protected set; }

    public GameTimer Timer
    {
        get { return m_Timer; }
    }

    public bool IsStarted
    {
        get { return m_IsStarted; }
    }

    public bool IsRunning
    {
        get { return m_IsStarted && !m_Timer.IsPaused; }
    }

    public virtual void StartGame(T[] args, float duration = 0f)
    {
        Args = args;
        m_IsStarted = true;
        m_Timer.Start(duration);
        OnStart();
    }

    public virtual void OnStart()
    {
    }

    public virtual void OnEnd(bool success)
    {
        m_IsStarted = false;
        m_Timer.Stop();
    }

    public virtual void PauseGame()
    {
        m_Timer.Pause();
    }

    public virtual void ResumeGame()
    {
        m_Timer.Resume();
    }

    public virtual void OnReset()
    {
        m_IsStarted = false;
        m_Timer.Stop();
    }

    public virtual void Update()
    {
        if (!IsRunning || !m_Timer.IsRunning)
        {
            return;
        }

        int periods = m_Timer.Advance(Time.deltaTime);
        for (int i = 0; i < periods && m_IsStarted; i++)
        {
            OnTimerPeriod(m_Timer.Time, m_Timer.Duration);
        }

        if (m_IsStarted && m_Timer.IsExpired)
        {
            m_Timer.Stop();
            OnTimerExpiration(m_Timer.Duration, m_Timer.Duration);
        }
    }

    public virtual void OnTimerPeriod(float time, float duration)
    {
    }

    // NOTE: The time is up: the game ends (OnEnd(true)); the game's override pays out and shows the result.
    public virtual void OnTimerExpiration(float time, float duration)
    {
        OnEnd(true);
    }

    public abstract U GetReward();

    // NOTE: The game time of a running game, in seconds since its start.
    public class GameTimer
    {
        private float m_Time;
        private float m_Duration;
        private bool m_IsRunning;
        private bool m_IsPaused;

        public float Time
        {
            get { return m_Time; }
        }

        public float Duration
        {
            get { return m_Duration; }
        }

        public float Remaining
        {
            get { return Mathf.Max(0f, m_Duration - m_Time); }
        }

        public bool IsRunning
        {
            get { return m_IsRunning; }
        }

        public bool IsPaused
        {
            get { return m_IsPaused; }
        }

        public bool IsExpired
        {
            get { return m_Duration > 0f && m_Time >= m_Duration; }
        }

        public void Start(float duration)
        {
            m_Time = 0f;
            m_Duration = duration;
            m_IsRunning = true;
            m_IsPaused = false;
        }

        public void Stop()
        {
            m_IsRunning = false;
            m_IsPaused = false;
        }

        public void Pause()
        {
            m_IsPaused = m_IsRunning;
        }

        public void Resume()
        {
            m_IsPaused = false;
        }

        // NOTE: Adds the time passed; returns how many whole periods were completed by it.
        public int Advance(float deltaTime)
        {
            if (!m_IsRunning || m_IsPaused)
            {
                return 0;
            }

            int before = Mathf.FloorToInt(m_Time / TIMER_PERIOD);
            m_Time = IsExpiring(deltaTime) ? m_Duration : m_Time + deltaTime;
            return Mathf.FloorToInt(m_Time / TIMER_PERIOD) - before;
        }

        private bool IsExpiring(float deltaTime)
        {
            return m_Duration > 0f && m_Time + deltaTime >= m_Duration;
        }
    }
}

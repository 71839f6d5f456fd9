// Headless UnityEngine stand-in: ParticleSystem, a clock without particles: playing from Play (or on becoming
// active with playOnAwake) until duration + start lifetime of scaled time pass, unless looping.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private enum State
        {
            Stopped,
            Playing,
            Paused
        }

        [SerializeField]
        private float m_Duration = 5f;
        [SerializeField]
        private bool m_Loop = true;
        [SerializeField]
        private bool m_PlayOnAwake = true;
        [SerializeField]
        private float m_StartLifetime = 5f;

        private bool m_WasActive;
        private State m_State;
        private float m_Time;
        private int m_PlayFrame = -1;

        public float duration
        {
            get { return m_Duration; }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        public bool playOnAwake
        {
            get { return m_PlayOnAwake; }
            set
            {
                Sync();
                m_PlayOnAwake = value;
            }
        }

        public bool isPlaying
        {
            get { return Current() == State.Playing; }
        }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            foreach (var system in Systems(withChildren))
            {
                system.Sync();
                if (system.m_State == State.Stopped)
                {
                    system.Begin();
                }
                else
                {
                    system.m_State = State.Playing;
                }
            }
        }

        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren)
        {
            foreach (var system in Systems(withChildren))
            {
                system.Sync();
                system.Halt();
            }
        }

        public void Pause()
        {
            Pause(true);
        }

        public void Pause(bool withChildren)
        {
            foreach (var system in Systems(withChildren))
            {
                system.Sync();
                if (system.m_State == State.Playing)
                {
                    system.m_State = State.Paused;
                }
            }
        }

        public void Clear()
        {
            Clear(true);
        }

        /// <summary>
        /// Unity's Clear removes the particles that are alive and leaves the playing state as it
        /// is; this stub has no particles, so it only updates each system's active state.
        /// </summary>
        public void Clear(bool withChildren)
        {
            foreach (var system in Systems(withChildren))
            {
                system.Sync();
            }
        }

        private ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
        }

        private State Current()
        {
            Sync();
            return m_State;
        }

        private void Begin()
        {
            if (m_GameObject.activeInHierarchy)
            {
                m_State = State.Playing;
                m_Time = 0f;
                m_PlayFrame = Time.frameCount;
            }
        }

        private void Halt()
        {
            m_State = State.Stopped;
            m_Time = 0f;
        }

        // NOTE: Notices becoming active (plays on awake) or inactive (stops), whenever looked at or updated.
        private void Sync()
        {
            if (m_GameObject == null || m_GameObject.m_IsAsset)
            {
                return;
            }
            bool active = m_GameObject.activeInHierarchy && !m_Destroyed;
            if (active && !m_WasActive)
            {
                m_WasActive = true;
                if (m_PlayOnAwake)
                {
                    Begin();
                }
            }
            else if (!active && m_WasActive)
            {
                m_WasActive = false;
                Halt();
            }
        }

        internal override void EngineUpdate()
        {
            Sync();
            if (m_State != State.Playing || m_PlayFrame == Time.frameCount)
            {
                return;
            }
            m_Time += Time.deltaTime;
            if (!m_Loop && m_Time >= m_Duration + m_StartLifetime - 1e-4f)
            {
                Halt();
            }
        }
    }
}

// Headless UnityEngine stand-in: AudioSource; nothing is heard, but it plays for the clip's length of unscaled
// time (as Unity's audio, which Time.timeScale does not slow), plays on awake when it becomes enabled, stops
// when disabled.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        [SerializeField]
        private AudioClip m_Clip;
        [SerializeField]
        private float m_Volume = 1f;
        [SerializeField]
        private bool m_Loop;
        [SerializeField]
        private bool m_Mute;
        [SerializeField]
        private bool m_PlayOnAwake = true;
        [SerializeField]
        private float m_SpatialBlend;
        [SerializeField]
        private float m_MinDistance = 1f;
        [SerializeField]
        private float m_MaxDistance = 500f;

        private bool m_WasActive;
        private bool m_Playing;
        private float m_Time;
        private int m_PlayFrame = -1;

        public AudioClip clip
        {
            get { return m_Clip; }
            set
            {
                Sync();
                m_Clip = value;
            }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        public bool mute
        {
            get { return m_Mute; }
            set { m_Mute = value; }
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

        public float spatialBlend
        {
            get { return m_SpatialBlend; }
            set { m_SpatialBlend = Mathf.Clamp01(value); }
        }

        public float minDistance
        {
            get { return m_MinDistance; }
            set { m_MinDistance = value; }
        }

        public float maxDistance
        {
            get { return m_MaxDistance; }
            set { m_MaxDistance = value; }
        }

        public bool isPlaying
        {
            get
            {
                Sync();
                return m_Playing;
            }
        }

        public void Play()
        {
            Sync();
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            Begin();
        }

        public void Stop()
        {
            Sync();
            Halt();
        }

        private void Begin()
        {
            m_Playing = m_Clip != null;
            m_Time = 0f;
            m_PlayFrame = Time.frameCount;
        }

        private void Halt()
        {
            m_Playing = false;
            m_Time = 0f;
        }

        // NOTE: Notices being enabled or disabled (plays on awake, stops), whenever the source is looked at or updated.
        private void Sync()
        {
            // Being enabled is noticed only when the source is next touched or updated, not at
            // once as in Unity, so an enable and a disable in between never trigger play on awake.
            if (m_GameObject == null || m_GameObject.m_IsAsset)
            {
                return;
            }
            bool active = isActiveAndEnabled;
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
            if (!m_WasActive)
            {
                return;
            }
            if (m_Playing && m_PlayFrame != Time.frameCount)
            {
                // Playback advances only through EngineUpdate calls after the frame Play ran in,
                // by one unscaled frame time each, not on an audio clock of its own as in Unity.
                m_Time += Time.unscaledDeltaTime;
                float length = m_Clip != null ? m_Clip.length : 0f;
                if (m_Loop && length > 0f)
                {
                    m_Time %= length;
                }
                else if (m_Time >= length - 1e-4f)
                {
                    m_Playing = false;
                    m_Time = 0f;
                }
            }
        }
    }
}

// Headless UnityEngine stand-in: AudioSource; nothing is heard, but it plays for the clip's length of unscaled
// time (as Unity's audio, which Time.timeScale does not slow), plays on awake when it becomes enabled, stops
// when disabled.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        [SerializeField]
        private AudioClip m_Clip;
        [SerializeField]
        private float m_Volume = 1f;
        [SerializeField]
        private float m_Pitch = 1f;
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
        [SerializeField]
        private AudioRolloffMode m_RolloffMode = AudioRolloffMode.Logarithmic;
        [SerializeField]
        private float m_DopplerLevel = 1f;
        [SerializeField]
        private float m_Spread;
        [SerializeField]
        private int m_Priority = 128;

        private bool m_WasActive;
        private bool m_Playing;
        private bool m_Paused;
        private float m_Time;
        private float m_Delay;
        private int m_PlayFrame = -1;
        private readonly List<KeyValuePair<float, int>> m_OneShots = new List<KeyValuePair<float, int>>();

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

        public float pitch
        {
            get { return m_Pitch; }
            set { m_Pitch = value; }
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

        public AudioRolloffMode rolloffMode
        {
            get { return m_RolloffMode; }
            set { m_RolloffMode = value; }
        }

        public float dopplerLevel
        {
            get { return m_DopplerLevel; }
            set { m_DopplerLevel = value; }
        }

        public float spread
        {
            get { return m_Spread; }
            set { m_Spread = value; }
        }

        public int priority
        {
            get { return m_Priority; }
            set { m_Priority = value; }
        }

        public bool ignoreListenerPause { get; set; }

        public float time
        {
            get
            {
                Sync();
                return m_Playing ? m_Time : 0f;
            }
            set { m_Time = Mathf.Max(0f, value); }
        }

        public bool isPlaying
        {
            get
            {
                Sync();
                return !m_Paused && (m_Playing || m_OneShots.Count > 0);
            }
        }

        public void Play()
        {
            PlayAfter(0f);
        }

        public void Play(ulong delay)
        {
            PlayAfter(delay / 44100f);
        }

        public void PlayDelayed(float delay)
        {
            PlayAfter(delay);
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            Sync();
            if (clip == null)
            {
                Debug.LogError("PlayOneShot was called with a null AudioClip.");
                return;
            }
            if (Playable())
            {
                m_OneShots.Add(new KeyValuePair<float, int>(clip.length, Time.frameCount));
            }
        }

        public void Stop()
        {
            Sync();
            Halt();
        }

        public void Pause()
        {
            Sync();
            m_Paused = m_Playing || m_OneShots.Count > 0;
        }

        public void UnPause()
        {
            Sync();
            m_Paused = false;
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            PlayClipAtPoint(clip, position, 1f);
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.spatialBlend = 1f;
            source.volume = volume;
            source.Play();
            Destroy(go, clip.length * (Time.timeScale < 0.01f ? 0.01f : Time.timeScale));
        }

        private void PlayAfter(float delay)
        {
            Sync();
            if (Playable())
            {
                Begin(delay);
            }
        }

        private bool Playable()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return false;
            }
            return true;
        }

        private void Begin(float delay)
        {
            m_Paused = false;
            m_Playing = m_Clip != null;
            m_Time = 0f;
            m_Delay = delay;
            m_PlayFrame = Time.frameCount;
        }

        private void Halt()
        {
            m_Playing = false;
            m_Paused = false;
            m_Time = 0f;
            m_OneShots.Clear();
        }

        // NOTE: Notices being enabled or disabled (plays on awake, stops), whenever the source is looked at or updated.
        private void Sync()
        {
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
                    Begin(0f);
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
            if (!m_WasActive || m_Paused || (AudioListener.pause && !ignoreListenerPause))
            {
                return;
            }
            float deltaTime = Time.unscaledDeltaTime;
            float rate = Mathf.Abs(m_Pitch);
            if (m_Playing && m_PlayFrame != Time.frameCount)
            {
                float step = deltaTime;
                if (m_Delay > 0f)
                {
                    float waited = Mathf.Min(step, m_Delay);
                    m_Delay -= waited;
                    step -= waited;
                }
                m_Time += step * rate;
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
            for (int i = m_OneShots.Count - 1; i >= 0; i--)
            {
                var shot = m_OneShots[i];
                if (shot.Value != Time.frameCount)
                {
                    float remaining = shot.Key - deltaTime * rate;
                    if (remaining <= 1e-4f)
                    {
                        m_OneShots.RemoveAt(i);
                    }
                    else
                    {
                        m_OneShots[i] = new KeyValuePair<float, int>(remaining, shot.Value);
                    }
                }
            }
        }
    }

    public enum AudioRolloffMode
    {
        Logarithmic = 0,
        Linear = 1,
        Custom = 2
    }
}

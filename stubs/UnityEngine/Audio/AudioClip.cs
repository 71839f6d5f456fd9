// Headless UnityEngine stand-in: AudioClip, a named length of silence (a placeholder clip is 1 s long).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        [SerializeField]
        private float m_Length = 1f;
        [SerializeField]
        private int m_Frequency = 44100;
        [SerializeField]
        private int m_Channels = 1;

        internal AudioClip()
        {
        }

        public float length
        {
            get { return m_Length; }
        }

        public int frequency
        {
            get { return m_Frequency; }
        }

        public int channels
        {
            get { return m_Channels; }
        }

        public int samples
        {
            get { return Mathf.RoundToInt(m_Length * m_Frequency); }
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            var clip = new AudioClip();
            clip.name = name;
            clip.m_Channels = channels;
            clip.m_Frequency = frequency;
            clip.m_Length = frequency > 0 ? (float)lengthSamples / frequency : 0f;
            return clip;
        }
    }
}

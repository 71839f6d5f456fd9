// Headless UnityEngine stand-in: AudioClip, a named length of silence (a placeholder clip is 1 s long).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        [SerializeField]
        private float m_Length = 1f;

        internal AudioClip()
        {
        }

        public float length
        {
            get { return m_Length; }
        }
    }
}

// Headless UnityEngine stand-in: AnimatorStateInfo, the animator's current state (named by Play or an event's "state").
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private readonly string m_Name;
        private readonly float m_Time;
        private readonly float m_Length;
        private readonly float m_Speed;

        internal AnimatorStateInfo(string name, float time, float length, float speed)
        {
            m_Name = name ?? "";
            m_Time = time;
            m_Length = length;
            m_Speed = speed;
        }

        public bool IsName(string name)
        {
            return name == m_Name || name == "Base Layer." + m_Name;
        }

        public float normalizedTime
        {
            get { return m_Length > 0f ? m_Time / m_Length : 0f; }
        }

        public float length
        {
            get { return m_Length; }
        }

        public float speed
        {
            get { return m_Speed; }
        }

        public bool loop
        {
            get { return false; }
        }
    }
}

// Headless UnityEngine stand-in: WebCamDevice, a camera of the device (the headless one has a single back camera).
namespace UnityEngine
{
    public struct WebCamDevice
    {
        private readonly string m_Name;
        private readonly bool m_IsFrontFacing;

        internal WebCamDevice(string name, bool isFrontFacing)
        {
            m_Name = name;
            m_IsFrontFacing = isFrontFacing;
        }

        public string name
        {
            get { return m_Name; }
        }

        public bool isFrontFacing
        {
            get { return m_IsFrontFacing; }
        }
    }
}

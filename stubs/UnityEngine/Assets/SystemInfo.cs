// Headless UnityEngine stand-in: SystemInfo, the device's description (a capable phone).
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static int systemMemorySize
        {
            get { return 4096; }
        }

        public static int processorFrequency
        {
            get { return 2400; }
        }
    }
}

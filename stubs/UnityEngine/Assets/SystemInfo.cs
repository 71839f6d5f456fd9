// Headless UnityEngine stand-in: SystemInfo, the device's description (a capable phone).
using System;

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

        public static int processorCount
        {
            get { return Environment.ProcessorCount; }
        }

        public static string deviceUniqueIdentifier
        {
            get { return "headless-0001"; }
        }

        public static string deviceModel
        {
            get { return "Headless"; }
        }

        public static string deviceName
        {
            get { return "Headless"; }
        }

        public static string operatingSystem
        {
            get { return "Linux (headless)"; }
        }
    }
}

// Headless UnityEngine stand-in: the application, its data folder (a Headless setting) and quitting.
namespace UnityEngine
{
    public static partial class Application
    {
        public static string persistentDataPath
        {
            get
            {
                System.IO.Directory.CreateDirectory(Headless.DataPath);
                return Headless.DataPath;
            }
        }

        public static string productName
        {
            get { return "Garderen"; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static RuntimePlatform platform
        {
            // Always LinuxPlayer here, whatever the host is; Unity reports the platform the player
            // actually runs on.
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static void Quit()
        {
            Headless.Quit();
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }
}

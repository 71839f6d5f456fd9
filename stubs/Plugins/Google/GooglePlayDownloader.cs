// Plug-in stand-in: Google's OBB expansion-file downloader. This is not an Android device, so it reports
// that it is not running on Android and has no expansion storage.
namespace Google
{
    public static class GooglePlayDownloader
    {
        public static bool RunningOnAndroid()
        {
            return UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android;
        }

        public static string GetExpansionFilePath()
        {
            return null;
        }

        public static string GetMainOBBPath(string expansionFilePath)
        {
            return null;
        }

        public static void FetchOBB()
        {
        }
    }
}

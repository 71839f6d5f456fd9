// Headless UnityEngine stand-in: not a Unity type; Headless' screen, camera image and asset-side reset.
using System;

namespace UnityEngine
{
    public static partial class Headless
    {
        // NOTE: What Screen reports (the game is landscape: Camera.main.aspect 1.3–1.8 in UIDialogHelp).
        public static int ScreenWidth = 1920;
        public static int ScreenHeight = 1080;

        internal static Color32[] s_CameraPixels;
        internal static int s_CameraWidth;
        internal static int s_CameraHeight;

        // NOTE: Puts an image in front of the camera (rows bottom-up, as WebCamTexture.GetPixels32 returns them);
        // null takes it away.
        public static void ShowToCamera(Color32[] pixels, int width, int height)
        {
            if (pixels != null && pixels.Length < width * height)
            {
                throw new ArgumentException("The camera image needs width × height pixels.");
            }
            s_CameraPixels = pixels == null ? null : (Color32[])pixels.Clone();
            s_CameraWidth = pixels == null ? 0 : width;
            s_CameraHeight = pixels == null ? 0 : height;
        }

        static partial void ResetSubsystems()
        {
            Resources.ClearCache();
            PlayerPrefs.Unload();
            ShowToCamera(null, 0, 0);
            ResetPhysics();
        }
    }
}

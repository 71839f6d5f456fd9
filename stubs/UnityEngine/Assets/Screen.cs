// Headless UnityEngine stand-in: Screen, the display size (a Headless setting; landscape 1920×1080 by default).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width
        {
            get { return Headless.ScreenWidth; }
        }

        public static int height
        {
            get { return Headless.ScreenHeight; }
        }
    }
}

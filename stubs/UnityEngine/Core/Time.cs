// Headless UnityEngine stand-in: game time, advanced one fixed frame (0.02 s × timeScale) per Headless.Step.
namespace UnityEngine
{
    public static class Time
    {
        private static float s_DeltaTime;
        private static bool s_InFixedStep;

        /// <summary>
        /// Keeps the frame's value during fixed steps, whereas in Unity time reads as fixedTime
        /// inside FixedUpdate.
        /// </summary>
        public static float time { get; private set; }

        public static float unscaledTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        public static float realtimeSinceStartup
        {
            // Advances only as frames are stepped, not with the real clock as it does in Unity.
            get { return unscaledTime; }
        }

        public static float fixedTime { get; private set; }

        public static float fixedDeltaTime { get; set; }

        public static float timeScale { get; set; }

        public static int frameCount { get; private set; }

        public static float deltaTime
        {
            get { return s_InFixedStep ? fixedDeltaTime : s_DeltaTime; }
        }

        static Time()
        {
            Reset();
        }

        internal static void Reset()
        {
            time = unscaledTime = unscaledDeltaTime = fixedTime = s_DeltaTime = 0f;
            fixedDeltaTime = Headless.FRAME_TIME;
            timeScale = 1f;
            frameCount = 0;
            s_InFixedStep = false;
        }

        internal static void BeginFrame(float unscaled)
        {
            frameCount++;
            unscaledDeltaTime = unscaled;
            unscaledTime += unscaled;
            s_DeltaTime = unscaled * timeScale;
            time += s_DeltaTime;
        }

        internal static void BeginFixedStep()
        {
            s_InFixedStep = true;
            fixedTime += fixedDeltaTime;
        }

        internal static void EndFixedStep()
        {
            s_InFixedStep = false;
        }
    }
}

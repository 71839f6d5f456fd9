// Headless UnityEngine stand-in: keyboard input fed by the host (Headless.PressKey): down for one frame, up the next.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> s_Pending = new HashSet<KeyCode>();
        private static HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        private static HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();

        public static bool anyKey
        {
            get { return s_Held.Count > 0; }
        }

        public static int touchCount
        {
            get { return 0; }
        }

        public static bool GetKey(KeyCode key)
        {
            return s_Held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_Down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return s_Up.Contains(key);
        }

        internal static void Press(KeyCode key)
        {
            s_Pending.Add(key);
        }

        internal static void Reset()
        {
            s_Pending.Clear();
            s_Down.Clear();
            s_Up.Clear();
            s_Held.Clear();
        }

        internal static void BeginFrame()
        {
            s_Up = s_Down;
            s_Held.ExceptWith(s_Up);
            s_Down = new HashSet<KeyCode>(s_Pending);
            s_Held.UnionWith(s_Down);
            s_Pending.Clear();
        }
    }

    public static partial class Headless
    {
        // NOTE: A key press: held and down in the next frame, released (GetKeyUp) in the one after.
        public static void PressKey(KeyCode key)
        {
            Input.Press(key);
        }
    }
}

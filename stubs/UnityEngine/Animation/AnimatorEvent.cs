// Headless UnityEngine stand-in: not a Unity type. One plain animation event of an Animator (see Animator.cs).
using System;

namespace UnityEngine
{
    [Serializable]
    public class AnimatorEvent
    {
        public string parameter = "";
        public bool value;
        public string method = "";
        public float delay;
        public float floatArgument;
        public string stringArgument = "";
    }
}

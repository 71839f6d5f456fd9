// Headless UnityEngine stand-in: AudioListener; its pause halts every AudioSource (nothing is heard).
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
        public static bool pause { get; set; }
    }
}

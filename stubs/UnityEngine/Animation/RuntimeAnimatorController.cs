// Headless UnityEngine stand-in: RuntimeAnimatorController, a named placeholder (Resources makes blank ones).
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        internal RuntimeAnimatorController()
        {
        }
    }
}

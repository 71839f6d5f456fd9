// Headless UnityEngine stand-in: an outline effect (a Shadow on every side; plain state).
namespace UnityEngine.UI
{
    public class Outline : Shadow
    {
    }
}

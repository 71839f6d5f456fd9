// Headless UnityEngine stand-in: ScriptableObject, a data asset (loaded by Resources from JSON).
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        // NOTE: Awake then OnEnable, as Unity calls them on creation and after an asset is loaded.
        internal void Wake()
        {
            var method = Messages.FindTyped(GetType(), "Awake", null);
            if (method != null)
            {
                method.Invoke(this, null);
            }
            method = Messages.FindTyped(GetType(), "OnEnable", null);
            if (method != null)
            {
                method.Invoke(this, null);
            }
        }
    }
}

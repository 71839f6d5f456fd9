// BestHTTP stand-in: the hidden object whose Update hands finished requests back to the game.
using UnityEngine;

namespace BestHTTP
{
    public class HTTPUpdateDelegator : MonoBehaviour
    {
        private static HTTPUpdateDelegator s_Instance;

        // NOTE: False when the engine was reset since the last request (the object is gone with everything else).
        internal static bool CheckInstance()
        {
            if (s_Instance != null)
            {
                return true;
            }
            var go = new GameObject("HTTP Update Delegator");
            go.hideFlags = HideFlags.HideAndDontSave;
            DontDestroyOnLoad(go);
            s_Instance = go.AddComponent<HTTPUpdateDelegator>();
            return false;
        }

        private void Update()
        {
            HTTPManager.OnUpdate();
        }
    }
}

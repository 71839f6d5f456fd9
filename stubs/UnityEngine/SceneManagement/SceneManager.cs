// Headless UnityEngine stand-in: scenes by name; a load destroys what is not DontDestroyOnLoad, lets the host
// fill the new scene (Headless.SceneBuilder) and raises sceneLoaded, in the frame after the call.
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        internal int m_Handle;

        public int handle
        {
            get { return m_Handle; }
        }
    }

    public static class SceneManager
    {
        private static int s_NextHandle;
        private static Scene s_Active;
        private static string s_Pending;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static void Reset()
        {
            s_Pending = null;
            sceneLoaded = null;
            s_Active = new Scene { m_Handle = ++s_NextHandle };
        }

        public static Scene GetActiveScene()
        {
            return s_Active;
        }

        /// <summary>
        /// Any name is queued here, and a later call before the next frame replaces an earlier one.
        /// Unity instead logs an error and loads nothing for a scene missing from the build
        /// settings.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            s_Pending = sceneName;
        }

        internal static void ProcessPendingLoad()
        {
            if (s_Pending == null)
            {
                return;
            }
            var name = s_Pending;
            s_Pending = null;
            foreach (var root in Headless.Roots().Where(g => !g.m_DontDestroyOnLoad))
            {
                Headless.DestroyNow(root);
            }
            s_Active = new Scene { m_Handle = ++s_NextHandle };
            if (Headless.SceneBuilder != null)
            {
                Headless.SceneBuilder(name);
            }
            if (sceneLoaded != null)
            {
                sceneLoaded(s_Active, LoadSceneMode.Single);
            }
        }
    }
}

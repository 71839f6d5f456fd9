// Headless UnityEngine stand-in: scenes by name; a load destroys what is not DontDestroyOnLoad, lets the host
// fill the new scene (Headless.SceneBuilder) and raises sceneLoaded, in the frame after the call.
using System;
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
        internal string m_Name;

        public string name
        {
            get { return m_Name; }
        }

        public string path
        {
            get { return "Assets/Scenes/" + m_Name + ".unity"; }
        }

        public int buildIndex
        {
            get { return Array.IndexOf(Headless.BuildScenes, m_Name); }
        }

        public bool isLoaded
        {
            get { return m_Handle != 0 && SceneManager.ActiveHandle == m_Handle; }
        }

        public int handle
        {
            get { return m_Handle; }
        }

        public bool IsValid()
        {
            return m_Handle != 0;
        }

        public int rootCount
        {
            get { return GetRootGameObjects().Length; }
        }

        public GameObject[] GetRootGameObjects()
        {
            var handle = m_Handle;
            return Headless.Roots().Where(g => g.m_SceneHandle == handle && !g.m_DontDestroyOnLoad).ToArray();
        }

        public static bool operator ==(Scene a, Scene b)
        {
            return a.m_Handle == b.m_Handle;
        }

        public static bool operator !=(Scene a, Scene b)
        {
            return a.m_Handle != b.m_Handle;
        }

        public override bool Equals(object other)
        {
            return other is Scene && ((Scene)other).m_Handle == m_Handle;
        }

        public override int GetHashCode()
        {
            return m_Handle;
        }
    }

    public static class SceneManager
    {
        private static int s_NextHandle;
        private static Scene s_Active;
        private static string s_Pending;
        private static AsyncOperation s_PendingOperation;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        internal static int ActiveHandle
        {
            get { return s_Active.m_Handle; }
        }

        public static int sceneCount
        {
            get { return 1; }
        }

        public static int sceneCountInBuildSettings
        {
            get { return Headless.BuildScenes.Length; }
        }

        internal static void Reset()
        {
            s_Pending = null;
            s_PendingOperation = null;
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
            s_Active = new Scene { m_Handle = ++s_NextHandle, m_Name = "" };
        }

        internal static Scene GetSceneOf(GameObject go)
        {
            var root = go.transform.root.gameObject;
            return root.m_SceneHandle == s_Active.m_Handle && !root.m_DontDestroyOnLoad ? s_Active : new Scene { m_Handle = -1, m_Name = "DontDestroyOnLoad" };
        }

        public static Scene GetActiveScene()
        {
            return s_Active;
        }

        public static Scene GetSceneByName(string name)
        {
            return s_Active.m_Name == name ? s_Active : default(Scene);
        }

        public static Scene GetSceneAt(int index)
        {
            return s_Active;
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            LoadScene(Headless.BuildScenes[sceneBuildIndex], LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            s_Pending = sceneName;
            s_PendingOperation = null;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            return LoadSceneAsync(Headless.BuildScenes[sceneBuildIndex], LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            s_Pending = sceneName;
            s_PendingOperation = new AsyncOperation();
            return s_PendingOperation;
        }

        internal static void ProcessPendingLoad()
        {
            if (s_Pending == null)
            {
                return;
            }
            if (s_PendingOperation != null && !s_PendingOperation.allowSceneActivation)
            {
                s_PendingOperation.m_Progress = 0.9f;
                return;
            }
            var name = s_Pending;
            var operation = s_PendingOperation;
            s_Pending = null;
            s_PendingOperation = null;
            var old = s_Active;
            foreach (var root in Headless.Roots().Where(g => !g.m_DontDestroyOnLoad))
            {
                Headless.DestroyNow(root);
            }
            if (sceneUnloaded != null && old.m_Name.Length > 0)
            {
                sceneUnloaded(old);
            }
            s_Active = new Scene { m_Handle = ++s_NextHandle, m_Name = name };
            Time.MarkLevelLoad();
            if (Headless.SceneBuilder != null)
            {
                Headless.SceneBuilder(name);
            }
            if (operation != null)
            {
                operation.Complete();
            }
            if (sceneLoaded != null)
            {
                sceneLoaded(s_Active, LoadSceneMode.Single);
            }
            if (activeSceneChanged != null)
            {
                activeSceneChanged(old, s_Active);
            }
        }
    }
}

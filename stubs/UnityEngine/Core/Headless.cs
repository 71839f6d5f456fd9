// Headless UnityEngine stand-in: not a Unity type. The player loop, the object registry and the settings
// that the host (and tests) drive: frames advance only when Step is called.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static partial class Headless
    {
        /// <summary>
        /// Every frame here lasts exactly this much unscaled time, so deltaTime changes only with
        /// timeScale; in Unity the frame length follows the real clock.
        /// </summary>
        public const float FRAME_TIME = 0.02f;

        internal static int s_AssetMode;

        private static readonly List<GameObject> s_Objects = new List<GameObject>();
        private static readonly List<GameObject> s_Roots = new List<GameObject>();
        private static readonly List<Component> s_Components = new List<Component>();
        private static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
        private static double s_FixedAccumulator;

        // NOTE: Where Resources.Load reads from, and where PlayerPrefs and Application.persistentDataPath live.
        public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static string DataPath = Path.Combine(Path.GetTempPath(), "garderen-data");

        // NOTE: Who fills a scene when it loads (scenes are not written).
        public static Action<string> SceneBuilder;

        // NOTE: Debug output, and every error or exception logged while the game runs.
        public static TextWriter LogWriter = TextWriter.Null;
        public static readonly List<string> Errors = new List<string>();

        public static bool QuitRequested { get; internal set; }

        static partial void StepPhysics();
        static partial void ResetSubsystems();

        // NOTE: A clean engine: every object gone, time at zero, nothing pending.
        public static void Reset()
        {
            foreach (var root in s_Roots.ToArray())
            {
                DestroyNow(root);
            }
            s_Objects.Clear();
            s_Roots.Clear();
            s_Components.Clear();
            s_DestroyQueue.Clear();
            s_FixedAccumulator = 0;
            Coroutines.Clear();
            Invokes.Clear();
            Time.Reset();
            Errors.Clear();
            QuitRequested = false;
            SceneManagement.SceneManager.Reset();
            Input.Reset();
            ResetSubsystems();
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        // NOTE: Runs as many frames as the given seconds of unscaled time take.
        public static void Run(float seconds)
        {
            Step(Mathf.Max(1, Mathf.CeilToInt(seconds / FRAME_TIME - 0.001f)));
        }

        private static void Frame()
        {
            SceneManagement.SceneManager.ProcessPendingLoad();
            Time.BeginFrame(FRAME_TIME);
            RunStarts();
            s_FixedAccumulator += Time.deltaTime;
            while (s_FixedAccumulator >= Time.fixedDeltaTime - 1e-6)
            {
                s_FixedAccumulator -= Time.fixedDeltaTime;
                Time.BeginFixedStep();
                Broadcast("FixedUpdate");
                StepPhysics();
                Coroutines.Resume(CoroutinePhase.FixedUpdate);
                Time.EndFixedStep();
            }
            // Input advances only after the fixed steps, so FixedUpdate still sees the previous
            // frame's key state, whereas Unity updates input before it runs its fixed steps.
            Input.BeginFrame();
            RunStarts();
            Broadcast("Update");
            Invokes.Run();
            Coroutines.Resume(CoroutinePhase.Update);
            foreach (var component in s_Components.ToArray())
            {
                if (component)
                {
                    component.EngineUpdate();
                }
            }
            Broadcast("LateUpdate");
            // OnGUI is sent once per frame with no event behind it; Unity calls it at least twice
            // per frame, once for layout and once for repaint.
            Broadcast("OnGUI");
            Coroutines.Resume(CoroutinePhase.EndOfFrame);
            ProcessDestroyQueue();
        }

        private static void RunStarts()
        {
            foreach (var behaviour in Live<MonoBehaviour>())
            {
                if (!behaviour.m_Started && behaviour.m_Awoken && behaviour.isActiveAndEnabled)
                {
                    behaviour.m_Started = true;
                    var routine = Messages.Call(behaviour, "Start") as System.Collections.IEnumerator;
                    if (routine != null)
                    {
                        behaviour.StartCoroutine(routine);
                    }
                }
            }
        }

        /// <summary>
        /// Scripts receive each message in the order their components were registered; Unity
        /// follows the script execution order settings and DefaultExecutionOrder instead.
        /// </summary>
        private static void Broadcast(string message)
        {
            foreach (var behaviour in Live<MonoBehaviour>())
            {
                if (behaviour.m_Started && behaviour.isActiveAndEnabled)
                {
                    Messages.Call(behaviour, message);
                }
            }
        }

        // NOTE: Sends an application message (OnApplicationPause, OnApplicationQuit…) to every live script.
        public static void SendToAll(string message, Type parameter = null, object argument = null)
        {
            foreach (var behaviour in Live<MonoBehaviour>())
            {
                if (behaviour.isActiveAndEnabled)
                {
                    Messages.Call(behaviour, message, parameter, argument);
                }
            }
        }

        public static void Pause(bool pause)
        {
            SendToAll("OnApplicationPause", typeof(bool), pause);
            SendToAll("OnApplicationFocus", typeof(bool), !pause);
        }

        public static void Quit()
        {
            SendToAll("OnApplicationQuit");
            QuitRequested = true;
        }

        internal static void Register(GameObject go)
        {
            s_Objects.Add(go);
            s_Roots.Add(go);
            s_Components.Add(go.transform);
        }

        // NOTE: Turns a hierarchy built in asset mode (an Instantiate copy) into scene objects.
        internal static void MakeLive(GameObject root)
        {
            foreach (var g in GameObject.Descendants(root, true))
            {
                g.m_IsAsset = false;
                s_Objects.Add(g);
                s_Components.AddRange(g.m_Components);
            }
            AddRoot(root);
        }

        internal static void RegisterComponent(Component component)
        {
            s_Components.Add(component);
        }

        internal static void ReplaceComponent(Component old, Component replacement)
        {
            int index = s_Components.IndexOf(old);
            if (index >= 0)
            {
                s_Components[index] = replacement;
            }
        }

        internal static void AddRoot(GameObject go)
        {
            if (!go.m_IsAsset && !go.m_Destroyed && !s_Roots.Contains(go))
            {
                s_Roots.Add(go);
            }
        }

        internal static void RemoveRoot(GameObject go)
        {
            s_Roots.Remove(go);
        }

        internal static int RootIndex(GameObject go)
        {
            return s_Roots.IndexOf(go);
        }

        internal static IEnumerable<GameObject> Roots()
        {
            return s_Roots.ToArray();
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            return s_Objects.ToArray();
        }

        // NOTE: Live (not asset) components of a type, in creation order; engine parts (physics…) iterate these.
        internal static IEnumerable<T> Live<T>()
        {
            return s_Components.OfType<T>().ToArray();
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            if (type == typeof(GameObject))
            {
                return s_Objects.Where(g => g.activeInHierarchy).ToArray();
            }
            return s_Components.Where(c => type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy).ToArray();
        }

        // NOTE: Awake, OnEnable and OnDisable as an object's activation or a script's enabled state changes.
        internal static void RefreshActivation(GameObject go, bool recursive)
        {
            if (go.m_IsAsset)
            {
                return;
            }
            var objects = recursive ? GameObject.Descendants(go, true).ToArray() : new[] { go };
            foreach (var g in objects)
            {
                foreach (var behaviour in g.m_Components.OfType<MonoBehaviour>().ToArray())
                {
                    if (behaviour.m_Destroyed)
                    {
                        continue;
                    }
                    bool active = g.activeInHierarchy;
                    if (active && !behaviour.m_Awoken)
                    {
                        behaviour.m_Awoken = true;
                        Messages.Call(behaviour, "Awake");
                    }
                    bool enable = behaviour.isActiveAndEnabled;
                    if (enable && !behaviour.m_OnEnableCalled)
                    {
                        behaviour.m_OnEnableCalled = true;
                        Messages.Call(behaviour, "OnEnable");
                    }
                    else if (!enable && behaviour.m_OnEnableCalled)
                    {
                        behaviour.m_OnEnableCalled = false;
                        Messages.Call(behaviour, "OnDisable");
                        if (!g.activeInHierarchy)
                        {
                            Coroutines.StopAll(behaviour);
                        }
                    }
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        private static void ProcessDestroyQueue()
        {
            foreach (var entry in s_DestroyQueue.ToArray())
            {
                if (entry.Value <= Time.time + 1e-5f)
                {
                    s_DestroyQueue.Remove(entry);
                    if (entry.Key)
                    {
                        DestroyNow(entry.Key);
                    }
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            var go = obj as GameObject;
            if (go != null)
            {
                DestroyGameObject(go);
                return;
            }
            var component = obj as Component;
            if (component != null)
            {
                if (component is Transform)
                {
                    Debug.LogError("Destroying the transform component is not permitted.");
                    return;
                }
                DestroyComponent(component);
                component.m_GameObject.m_Components.Remove(component);
                return;
            }
            obj.m_Destroyed = true;
        }

        private static void DestroyComponent(Component component)
        {
            var behaviour = component as MonoBehaviour;
            if (behaviour != null && !behaviour.m_Destroyed)
            {
                if (behaviour.m_OnEnableCalled)
                {
                    behaviour.m_OnEnableCalled = false;
                    Messages.Call(behaviour, "OnDisable");
                }
                if (behaviour.m_Awoken)
                {
                    Messages.Call(behaviour, "OnDestroy");
                }
                Coroutines.StopAll(behaviour);
                Invokes.Cancel(behaviour, null);
            }
            component.m_Destroyed = true;
            s_Components.Remove(component);
        }

        private static void DestroyGameObject(GameObject go)
        {
            if (go.m_Destroyed)
            {
                return;
            }
            var all = GameObject.Descendants(go, true).ToArray();
            foreach (var g in all)
            {
                foreach (var component in g.m_Components.ToArray())
                {
                    DestroyComponent(component);
                }
            }
            foreach (var g in all)
            {
                g.m_Destroyed = true;
                s_Objects.Remove(g);
                s_Roots.Remove(g);
            }
            var parent = go.transform.m_Parent;
            if (parent != null)
            {
                parent.m_Children.Remove(go.transform);
                go.transform.m_Parent = null;
            }
        }

        internal static void LogError(string message)
        {
            Errors.Add(message);
            LogWriter.WriteLine(message);
        }
    }
}

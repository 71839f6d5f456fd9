// Headless UnityEngine stand-in: Animator, a holder of parameters that plays the plain form of animation events.
//
// Events are serialized in the field `events` (prefab JSON: "events": [ {…}, … ]), each an AnimatorEvent:
//   "parameter"   a trigger or bool: the event starts when SetTrigger(parameter) is consumed, or when the bool
//                 changes to "value" (bools are compared with their value at the previous animator update)
//   "value"       for a bool parameter, the value that starts the event (default false)
//   "state"       with a parameter: the state entered (GetCurrentAnimatorStateInfo().IsName); without one:
//                 the event starts when Play(state) is called
//   "ifParameter", "ifValue"   optional condition: an int/float/bool parameter must equal ifValue (bool: 1/0)
//   "method"      called on every script of the animator's object (any visibility) after "delay" seconds
//                 of scaled time × speed, counted from the animator update that consumed the trigger
//   "intArgument" / "floatArgument" / "stringArgument" / "objectArgument"   the argument, chosen by the
//                 method's parameter type as for Unity's AnimationEvent; an enum takes stringArgument (a
//                 name) when given, else intArgument; a bool takes intArgument != 0
// e.g. "events": [ { "parameter": "Show", "method": "OnShown", "delay": 0.25 },
//                  { "parameter": "Click", "ifParameter": "Index", "ifValue": 2, "method": "PlaySound", "intArgument": 7 } ]
// A trigger is reset when an event consumes it, else it stays set. Events run only while the animator is
// active and enabled (they wait otherwise); the animator update is once a frame, after Update.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private const float STATE_LENGTH = 1f;

        private class Pending
        {
            internal AnimatorEvent m_Event;
            internal float m_Remaining;
        }

        // NOTE: Named `events` (no m_) so that the prefab key reads "events".
        [SerializeField]
        private List<AnimatorEvent> events = new List<AnimatorEvent>();
        [SerializeField]
        private RuntimeAnimatorController m_Controller;
        [SerializeField]
        private float m_Speed = 1f;
        [SerializeField]
        private bool m_KeepAnimatorControllerStateOnDisable;

        private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private readonly Dictionary<string, int> m_Integers = new Dictionary<string, int>();
        private readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, bool> m_SeenBools = new Dictionary<string, bool>();
        private readonly List<string> m_Triggers = new List<string>();
        private readonly List<string> m_Plays = new List<string>();
        private readonly List<Pending> m_Pending = new List<Pending>();
        private string m_State = "";
        private float m_StateTime;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set { m_Controller = value; }
        }

        public float speed
        {
            get { return m_Speed; }
            set { m_Speed = value; }
        }

        public bool keepAnimatorControllerStateOnDisable
        {
            get { return m_KeepAnimatorControllerStateOnDisable; }
            set { m_KeepAnimatorControllerStateOnDisable = value; }
        }

        public bool isInitialized
        {
            get { return isActiveAndEnabled && !m_GameObject.m_IsAsset; }
        }

        public void SetTrigger(string name)
        {
            if (!m_Triggers.Contains(name))
            {
                m_Triggers.Add(name);
            }
        }

        public void ResetTrigger(string name)
        {
            m_Triggers.Remove(name);
        }

        public void SetBool(string name, bool value)
        {
            m_Bools[name] = value;
        }

        public bool GetBool(string name)
        {
            bool value;
            return m_Bools.TryGetValue(name, out value) ? value : m_Triggers.Contains(name);
        }

        public void SetInteger(string name, int value)
        {
            m_Integers[name] = value;
        }

        public int GetInteger(string name)
        {
            int value;
            return m_Integers.TryGetValue(name, out value) ? value : 0;
        }

        public void SetFloat(string name, float value)
        {
            m_Floats[name] = value;
        }

        public void SetFloat(string name, float value, float dampTime, float deltaTime)
        {
            float current = GetFloat(name);
            m_Floats[name] = dampTime <= 0f ? value : current + (value - current) * Mathf.Clamp01(deltaTime / dampTime);
        }

        public float GetFloat(string name)
        {
            float value;
            return m_Floats.TryGetValue(name, out value) ? value : 0f;
        }

        public void Play(string stateName)
        {
            Play(stateName, -1, 0f);
        }

        public void Play(string stateName, int layer)
        {
            Play(stateName, layer, 0f);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            m_State = stateName;
            m_StateTime = float.IsInfinity(normalizedTime) ? 0f : normalizedTime * STATE_LENGTH;
            m_Plays.Add(stateName);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(m_State, m_StateTime, STATE_LENGTH, m_Speed);
        }

        public void Rebind()
        {
            m_Floats.Clear();
            m_Integers.Clear();
            m_Bools.Clear();
            m_SeenBools.Clear();
            m_Triggers.Clear();
            m_Plays.Clear();
            m_Pending.Clear();
            m_State = "";
            m_StateTime = 0f;
        }

        public void Update(float deltaTime)
        {
            if (m_GameObject.activeInHierarchy && !m_GameObject.m_IsAsset)
            {
                Advance(deltaTime * m_Speed);
            }
        }

        internal override void EngineUpdate()
        {
            if (isInitialized)
            {
                Advance(Time.deltaTime * m_Speed);
            }
        }

        private void Advance(float deltaTime)
        {
            foreach (var pending in m_Pending)
            {
                pending.m_Remaining -= deltaTime;
            }
            m_StateTime += deltaTime;
            Consume();
            while (true)
            {
                var due = m_Pending.FirstOrDefault(p => p.m_Remaining <= 1e-4f);
                if (due == null || !this)
                {
                    break;
                }
                m_Pending.Remove(due);
                Fire(due.m_Event);
            }
        }

        private void Consume()
        {
            foreach (var trigger in m_Triggers.ToArray())
            {
                if (Schedule(events.Where(e => e.parameter == trigger && Holds(e)).ToArray()))
                {
                    m_Triggers.Remove(trigger);
                }
            }
            foreach (var pair in m_Bools.ToArray())
            {
                bool seen;
                m_SeenBools.TryGetValue(pair.Key, out seen);
                if (seen != pair.Value)
                {
                    m_SeenBools[pair.Key] = pair.Value;
                    Schedule(events.Where(e => e.parameter == pair.Key && e.value == pair.Value && Holds(e)).ToArray());
                }
            }
            var plays = m_Plays.ToArray();
            m_Plays.Clear();
            foreach (var state in plays)
            {
                Schedule(events.Where(e => string.IsNullOrEmpty(e.parameter) && e.state == state && Holds(e)).ToArray());
            }
        }

        private bool Holds(AnimatorEvent e)
        {
            if (string.IsNullOrEmpty(e.ifParameter))
            {
                return true;
            }
            float value = m_Integers.ContainsKey(e.ifParameter) ? GetInteger(e.ifParameter)
                : m_Bools.ContainsKey(e.ifParameter) ? (GetBool(e.ifParameter) ? 1f : 0f)
                : GetFloat(e.ifParameter);
            return Mathf.Approximately(value, e.ifValue);
        }

        private bool Schedule(AnimatorEvent[] started)
        {
            foreach (var e in started)
            {
                if (!string.IsNullOrEmpty(e.parameter) && !string.IsNullOrEmpty(e.state))
                {
                    m_State = e.state;
                    m_StateTime = 0f;
                }
                m_Pending.Add(new Pending { m_Event = e, m_Remaining = e.delay });
            }
            return started.Length > 0;
        }

        // NOTE: As Unity's AnimationEvent: every script of the object that has the method, any visibility.
        private void Fire(AnimatorEvent e)
        {
            if (string.IsNullOrEmpty(e.method))
            {
                return;
            }
            bool received = false;
            foreach (var behaviour in m_GameObject.m_Components.OfType<MonoBehaviour>().ToArray())
            {
                if (!behaviour)
                {
                    continue;
                }
                object[] arguments;
                var method = FindReceiver(behaviour.GetType(), e, out arguments);
                if (method != null)
                {
                    received = true;
                    Messages.Invoke(behaviour, method, arguments);
                }
            }
            if (!received)
            {
                Debug.LogError("'" + name + "' AnimationEvent '" + e.method + "' has no receiver! Are you missing a component?");
            }
        }

        private static MethodInfo FindReceiver(Type type, AnimatorEvent e, out object[] arguments)
        {
            const BindingFlags ALL = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var method in t.GetMethods(ALL).Where(m => m.Name == e.method && !m.IsGenericMethodDefinition))
                {
                    var parameters = method.GetParameters();
                    if (parameters.Length == 0)
                    {
                        arguments = null;
                        return method;
                    }
                    if (parameters.Length == 1 && TryArgument(parameters[0].ParameterType, e, out arguments))
                    {
                        return method;
                    }
                }
            }
            arguments = null;
            return null;
        }

        private static bool TryArgument(Type type, AnimatorEvent e, out object[] arguments)
        {
            object value;
            if (type == typeof(string))
            {
                value = e.stringArgument;
            }
            else if (type == typeof(float))
            {
                value = e.floatArgument;
            }
            else if (type == typeof(int))
            {
                value = e.intArgument;
            }
            else if (type == typeof(bool))
            {
                value = e.intArgument != 0;
            }
            else if (type.IsEnum)
            {
                value = string.IsNullOrEmpty(e.stringArgument) ? Enum.ToObject(type, e.intArgument) : Enum.Parse(type, e.stringArgument);
            }
            else if (typeof(Object).IsAssignableFrom(type) && (e.objectArgument == null || type.IsInstanceOfType(e.objectArgument)))
            {
                value = e.objectArgument;
            }
            else
            {
                arguments = null;
                return false;
            }
            arguments = new[] { value };
            return true;
        }
    }
}

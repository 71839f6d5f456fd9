// Headless UnityEngine stand-in: Animator, a holder of parameters that plays the plain form of animation events.
//
// Events are serialized in the field `events` (prefab JSON: "events": [ {…}, … ]), each an AnimatorEvent:
//   "parameter"   a trigger or bool: the event starts when SetTrigger(parameter) is consumed, or when the bool
//                 changes to "value" (bools are compared with their value at the previous animator update)
//   "value"       for a bool parameter, the value that starts the event (default false)
//   "method"      called on every script of the animator's object (any visibility) after "delay" seconds
//                 of scaled time, counted from the animator update that consumed the trigger
//   "floatArgument" / "stringArgument"   the argument, chosen by the method's parameter type as for Unity's
//                 AnimationEvent; an enum takes stringArgument (a name) when given, else its value 0
// e.g. "events": [ { "parameter": "Show", "method": "OnShown", "delay": 0.25 },
//                  { "parameter": "Click", "method": "CreateEffect", "stringArgument": "LEAVES" } ]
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
        private class Pending
        {
            internal AnimatorEvent m_Event;
            internal float m_Remaining;
        }

        // NOTE: Named `events` (no m_) so that the prefab key reads "events".
        [SerializeField]
        private List<AnimatorEvent> events = new List<AnimatorEvent>();

        private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private readonly Dictionary<string, int> m_Integers = new Dictionary<string, int>();
        private readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, bool> m_SeenBools = new Dictionary<string, bool>();
        private readonly List<string> m_Triggers = new List<string>();
        private readonly List<Pending> m_Pending = new List<Pending>();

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

        public float GetFloat(string name)
        {
            float value;
            return m_Floats.TryGetValue(name, out value) ? value : 0f;
        }

        // NOTE: No event starts on a state, so playing one changes nothing headless.
        public void Play(string stateName)
        {
        }

        internal override void EngineUpdate()
        {
            if (isInitialized)
            {
                Advance(Time.deltaTime);
            }
        }

        // NOTE: Without events nothing is ever scheduled (events are fixed by the prefab), so there is nothing to do.
        private void Advance(float deltaTime)
        {
            if (events.Count == 0)
            {
                return;
            }
            foreach (var pending in m_Pending)
            {
                pending.m_Remaining -= deltaTime;
            }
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
                if (Schedule(events.Where(e => e.parameter == trigger).ToArray()))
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
                    Schedule(events.Where(e => e.parameter == pair.Key && e.value == pair.Value).ToArray());
                }
            }
        }

        private bool Schedule(AnimatorEvent[] started)
        {
            foreach (var e in started)
            {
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
            else if (type.IsEnum)
            {
                value = string.IsNullOrEmpty(e.stringArgument) ? Enum.ToObject(type, 0) : Enum.Parse(type, e.stringArgument);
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

// Headless UnityEngine stand-in: engine messages (Awake, Update, OnTriggerEnter…) found by name at any visibility.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        private const BindingFlags ALL = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<(Type, string, Type), MethodInfo> s_Cache = new Dictionary<(Type, string, Type), MethodInfo>();
        private static readonly Dictionary<(Type, string, Type), MethodInfo> s_TypedCache = new Dictionary<(Type, string, Type), MethodInfo>();

        // NOTE: The most derived method of that name; a parameterless one wins, as Unity picks it for Invoke.
        internal static MethodInfo Find(Type type, string name, object argument)
        {
            var key = (type, name, argument == null ? null : argument.GetType());
            MethodInfo method;
            if (s_Cache.TryGetValue(key, out method))
            {
                return method;
            }
            for (var t = type; t != null && t != typeof(MonoBehaviour) && method == null; t = t.BaseType)
            {
                var candidates = t.GetMethods(ALL).Where(m => m.Name == name && !m.IsGenericMethodDefinition).ToArray();
                method = candidates.FirstOrDefault(m => m.GetParameters().Length == 0 && argument == null)
                    ?? candidates.FirstOrDefault(m => m.GetParameters().Length == 1 && (argument == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(argument)))
                    ?? candidates.FirstOrDefault(m => m.GetParameters().Length == 0);
            }
            s_Cache[key] = method;
            return method;
        }

        internal static MethodInfo FindTyped(Type type, string name, Type parameter)
        {
            var key = (type, name, parameter);
            MethodInfo method;
            if (s_TypedCache.TryGetValue(key, out method))
            {
                return method;
            }
            for (var t = type; t != null && t != typeof(MonoBehaviour) && method == null; t = t.BaseType)
            {
                method = t.GetMethods(ALL).FirstOrDefault(m => m.Name == name && !m.IsGenericMethodDefinition
                    && (parameter == null ? m.GetParameters().Length == 0 : m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsAssignableFrom(parameter)));
            }
            s_TypedCache[key] = method;
            return method;
        }

        // NOTE: Calls an engine message if the behaviour declares it; returns its result (an IEnumerator Start, say).
        internal static object Call(MonoBehaviour behaviour, string name, Type parameter = null, object argument = null)
        {
            var method = FindTyped(behaviour.GetType(), name, parameter);
            if (method == null)
            {
                return null;
            }
            return Invoke(behaviour, method, parameter == null ? null : new[] { argument });
        }

        internal static bool Send(MonoBehaviour behaviour, string name, object argument)
        {
            var method = Find(behaviour.GetType(), name, argument);
            if (method == null)
            {
                return false;
            }
            Invoke(behaviour, method, method.GetParameters().Length == 0 ? null : new[] { argument });
            return true;
        }

        internal static object Invoke(object target, MethodInfo method, object[] arguments)
        {
            try
            {
                return method.Invoke(target, arguments);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }
    }
}

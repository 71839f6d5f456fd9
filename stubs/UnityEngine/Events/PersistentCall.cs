// Headless UnityEngine stand-in: one inspector-wired call of a UnityEvent (target object + method name), see UnityEvent.cs.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    [Serializable]
    public class PersistentCall
    {
        private const BindingFlags ALL = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public Object target;
        public string method;
        public string argument;

        public PersistentCall()
        {
        }

        public PersistentCall(Object target, string method, string argument = null)
        {
            this.target = target;
            this.method = method;
            this.argument = argument;
        }

        // NOTE: As the inspector does: the event's own arguments (dynamic), else none, else the fixed argument.
        internal void Invoke(object[] args, Type[] argTypes)
        {
            if (!target || string.IsNullOrEmpty(method))
            {
                return;
            }
            object receiver;
            MethodInfo found;
            object[] callArgs;
            if (!Resolve(args, argTypes, out receiver, out found, out callArgs))
            {
                Debug.LogError("UnityEvent: no method " + method + " on " + target.name + " for a persistent call.");
                return;
            }
            try
            {
                found.Invoke(found.IsStatic ? null : receiver, callArgs);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
            }
        }

        /// <summary>
        /// Unlike Unity, which stores each call's listener mode and argument type, this stub
        /// guesses the method from the arguments. For each receiver it tries, in order, a method
        /// matching the event's arguments, then one with no parameters, then one taking the fixed
        /// argument converted from a string. A GameObject target also searches its components,
        /// whereas Unity calls the method on the exact target object.
        /// </summary>
        private bool Resolve(object[] args, Type[] argTypes, out object receiver, out MethodInfo found, out object[] callArgs)
        {
            var go = target as GameObject;
            IEnumerable<object> receivers = go != null ? new object[] { go }.Concat(go.m_Components.Cast<object>()) : new object[] { target };
            bool fixedArgument = !string.IsNullOrEmpty(argument);
            foreach (var candidate in receivers)
            {
                var methods = Methods(candidate.GetType()).ToArray();
                found = fixedArgument ? null : methods.FirstOrDefault(m => Matches(m, argTypes));
                if (found != null)
                {
                    receiver = candidate;
                    callArgs = args;
                    return true;
                }
                found = fixedArgument ? null : methods.FirstOrDefault(m => m.GetParameters().Length == 0);
                if (found != null)
                {
                    receiver = candidate;
                    callArgs = null;
                    return true;
                }
                found = argument == null ? null : methods.FirstOrDefault(m => m.GetParameters().Length == 1 && CanConvert(m.GetParameters()[0].ParameterType));
                if (found != null)
                {
                    receiver = candidate;
                    callArgs = new[] { Convert(found.GetParameters()[0].ParameterType) };
                    return true;
                }
            }
            receiver = null;
            found = null;
            callArgs = null;
            return false;
        }

        private IEnumerable<MethodInfo> Methods(Type type)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(ALL))
                {
                    if (m.Name == method && !m.IsGenericMethodDefinition)
                    {
                        yield return m;
                    }
                }
            }
        }

        private static bool Matches(MethodInfo m, Type[] argTypes)
        {
            var parameters = m.GetParameters();
            if (parameters.Length != argTypes.Length || parameters.Length == 0)
            {
                return false;
            }
            for (int i = 0; i < parameters.Length; i++)
            {
                if (!parameters[i].ParameterType.IsAssignableFrom(argTypes[i]))
                {
                    return false;
                }
            }
            return true;
        }

        private bool CanConvert(Type type)
        {
            return type == typeof(string) || (argument.Length > 0 && (type.IsEnum || type.IsPrimitive));
        }

        private object Convert(Type type)
        {
            if (type == typeof(string))
            {
                return argument;
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, argument, true);
            }
            return TypeDescriptor.GetConverter(type).ConvertFromString(null, CultureInfo.InvariantCulture, argument);
        }
    }
}

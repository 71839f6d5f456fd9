// Headless UnityEngine stand-in: ScriptableObject, a data asset (loaded by Resources from JSON, or created).
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogWarning("Instance of " + type + " couldn't be created because it is not a ScriptableObject type.");
                return null;
            }
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            instance.Wake();
            return instance;
        }

        public static ScriptableObject CreateInstance(string className)
        {
            return CreateInstance(PrefabLoader.FindType(className, typeof(ScriptableObject)));
        }

        // NOTE: Awake then OnEnable, as Unity calls them on creation and after an asset is loaded.
        internal void Wake()
        {
            Call("Awake");
            Call("OnEnable");
        }

        private void Call(string message)
        {
            for (var t = GetType(); t != null && t != typeof(ScriptableObject); t = t.BaseType)
            {
                var method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == 0 && !m.IsGenericMethodDefinition);
                if (method != null)
                {
                    method.Invoke(this, null);
                    return;
                }
            }
        }
    }
}

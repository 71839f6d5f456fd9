// Headless UnityEngine stand-in: game objects, their components and hierarchy lookups in Unity's order.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_IsAsset;
        internal bool m_DontDestroyOnLoad;

        /// <summary>
        /// Any int is stored here; Unity's layer setter accepts only 0 to 31 and logs an error
        /// otherwise.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// Any string is accepted here; in Unity, setting a tag that is not defined throws, and
        /// CompareTag logs an error for one.
        /// </summary>
        public string tag { get; set; }

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, new Type[0])
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            tag = "Untagged";
            m_IsAsset = Headless.s_AssetMode > 0;
            var transform = components.Any(t => t == typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.m_GameObject = this;
            m_Components.Add(transform);
            if (!m_IsAsset)
            {
                Headless.Register(this);
            }
            foreach (var type in components)
            {
                if (type != typeof(Transform) && type != typeof(RectTransform))
                {
                    AddComponent(type);
                }
            }
        }

        public Transform transform
        {
            get { return (Transform)m_Components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    if (!t.gameObject.m_ActiveSelf)
                    {
                        return false;
                    }
                }
                return !m_Destroyed;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
            {
                return;
            }
            m_ActiveSelf = value;
            Headless.RefreshActivation(this, true);
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                // Only the first type of each RequireComponent is added here; Unity's attribute
                // can name up to three types and adds every one that is missing.
                if (GetComponent(require.m_Type0) == null)
                {
                    AddComponent(require.m_Type0);
                }
            }
            if (componentType == typeof(RectTransform))
            {
                return EnsureRectTransform();
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                return transform;
            }
            var component = (Component)Activator.CreateInstance(componentType, true);
            component.m_GameObject = this;
            m_Components.Add(component);
            if (!m_IsAsset)
            {
                Headless.RegisterComponent(component);
                Headless.RefreshActivation(this, false);
            }
            return component;
        }

        internal RectTransform EnsureRectTransform()
        {
            var rect = transform as RectTransform;
            if (rect != null)
            {
                return rect;
            }
            rect = new RectTransform();
            rect.m_GameObject = this;
            rect.TakeOver(transform);
            Headless.ReplaceComponent(transform, rect);
            m_Components[0] = rect;
            return rect;
        }

        public T GetComponent<T>()
        {
            foreach (var component in m_Components)
            {
                if (component is T)
                {
                    return (T)(object)component;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            return m_Components.FirstOrDefault(type.IsInstanceOfType);
        }

        public T[] GetComponents<T>()
        {
            return m_Components.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return InChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return InChildren<T>(includeInactive).ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                if (t.gameObject.activeInHierarchy)
                {
                    var component = t.gameObject.GetComponent<T>();
                    if (component != null)
                    {
                        return component;
                    }
                }
            }
            return default(T);
        }

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            var result = new List<T>();
            for (var t = transform; t != null; t = t.parent)
            {
                if (includeInactive || t.gameObject.activeInHierarchy)
                {
                    result.AddRange(t.gameObject.m_Components.OfType<T>());
                }
            }
            return result.ToArray();
        }

        private IEnumerable<T> InChildren<T>(bool includeInactive)
        {
            return Descendants(this, includeInactive).SelectMany(g => g.m_Components.OfType<T>());
        }

        // NOTE: Self first, then depth-first in sibling order, as Unity orders component lookups.
        internal static IEnumerable<GameObject> Descendants(GameObject root, bool includeInactive)
        {
            if (!includeInactive && !root.activeInHierarchy)
            {
                yield break;
            }
            yield return root;
            foreach (var child in root.transform.m_Children.ToArray())
            {
                foreach (var g in Descendants(child.gameObject, includeInactive))
                {
                    yield return g;
                }
            }
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                foreach (var root in Headless.Roots())
                {
                    if (root.activeInHierarchy && root.name == path.Substring(0, slash))
                    {
                        var found = root.transform.Find(path.Substring(slash + 1));
                        if (found != null && found.gameObject.activeInHierarchy)
                        {
                            return found.gameObject;
                        }
                    }
                }
                return null;
            }
            return Headless.LiveObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
    }
}

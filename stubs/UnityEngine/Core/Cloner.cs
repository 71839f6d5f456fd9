// Headless UnityEngine stand-in: Object.Instantiate, a deep copy of a hierarchy whose inner references point into the copy.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Copies a GameObject hierarchy in asset mode: CloneTree creates each object and a blank
    /// component of each type, recording original-to-copy pairs in a map, and CopyFields then fills
    /// every copied component with that map at hand. The copy is then made live, parented, placed
    /// and activated, while an object that is neither a GameObject nor a Component gets a plain
    /// field copy.
    /// </summary>
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
            {
                throw new System.ArgumentException("The Object you want to instantiate is null.");
            }
            var component = original as Component;
            var sourceObject = original as GameObject ?? (component != null ? component.gameObject : null);
            if (sourceObject == null)
            {
                var copy = (Object)Serialization.Create(original.GetType());
                Serialization.CopyFields(original, copy, null);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root;
            Headless.s_AssetMode++;
            try
            {
                root = CloneTree(sourceObject, map);
                foreach (var pair in map.ToArray())
                {
                    if (pair.Key is Component)
                    {
                        Serialization.CopyFields(pair.Key, pair.Value, map);
                    }
                }
            }
            finally
            {
                Headless.s_AssetMode--;
            }
            root.name = sourceObject.name + "(Clone)";
            Headless.MakeLive(root);
            if (parent != null)
            {
                root.transform.Link(parent, worldPositionStays);
            }
            if (position.HasValue)
            {
                root.transform.position = position.Value;
                root.transform.rotation = rotation.Value;
            }
            Headless.RefreshActivation(root, true);
            return component != null ? (Object)map[component] : root;
        }

        private static GameObject CloneTree(GameObject source, IDictionary<object, object> map)
        {
            var copy = new GameObject(source.name);
            copy.layer = source.layer;
            copy.tag = source.tag;
            copy.m_ActiveSelf = source.m_ActiveSelf;
            if (source.transform is RectTransform)
            {
                copy.EnsureRectTransform();
            }
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var component in source.m_Components.Skip(1))
            {
                var clone = (Component)Serialization.Create(component.GetType());
                clone.m_GameObject = copy;
                copy.m_Components.Add(clone);
                map[component] = clone;
            }
            foreach (var child in source.transform.m_Children)
            {
                var childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.m_Parent = copy.transform;
                copy.transform.m_Children.Add(childCopy.transform);
            }
            return copy;
        }
    }
}

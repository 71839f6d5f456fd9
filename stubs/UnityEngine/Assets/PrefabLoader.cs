// Headless UnityEngine stand-in: not a Unity type; builds Resources' prefabs from JSON, in asset mode.
//
// The prefab format (built in asset mode: never awoken or updated; Object.Instantiate makes live copies):
//   { "name": "X", "active": true, "rect": true | { "anchorMin": {…}, "anchorMax", "sizeDelta", "pivot",
//     "anchoredPosition" }, "position": {x,y,z}, "rotation": {x,y,z} (euler), "scale": {x,y,z} (all local,
//     optional), "layer": n, "tag": "…",
//     "components": [ { "type": "Image", "field": value, … } ], "children": [ node, … ] }
// - "name" defaults to the file name (root) or "GameObject"; "rect" gives the object a RectTransform.
// - A component "type" is a class name, short or full, found in every loaded assembly (the game's global types
//   first, then UnityEngine.*). It is added with AddComponent (so [RequireComponent] applies); a component that
//   [RequireComponent] already added, or that a nested prefab already has, is reused instead.
//   "Transform"/"RectTransform" set values on the object's own transform.
// - Other keys of a component: a serialized field (public or [SerializeField], e.g. "m_Text"), else a public
//   settable property ("text", "enabled"…). Values as JsonUtility writes them: numbers, strings, bools, enums as
//   numbers or names, { "x": 1, "y": 2 } structs, "#RRGGBB[AA]" colours, arrays, nested [Serializable] objects.
// - { "ref": "Child/Path" } is an object of this prefab, by path from its root ("" = the root): the field's type
//   picks the GameObject, the Transform or GetComponent(type). Refs are resolved once the whole tree is built,
//   and work inside arrays, lists and nested serializable objects (a UnityEvent's call target, say).
// - { "res": "Textures/…" } is Resources.Load(path, field type).
// - A child { "prefab": "UI/Other", "name", "active", "rect", … } is a fresh copy of that prefab (a Resources
//   path, or one relative to this prefab's folder or to Prefabs/); its other keys override or add to it (refs in
//   the nested prefab are relative to its own root, refs in the overrides to the outer root).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal sealed class PrefabLoader : JsonValueReader
    {
        private static readonly string[] NODE_KEYS = { "name", "active", "rect", "position", "rotation", "scale", "layer", "tag", "components", "children", "prefab" };
        private static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

        private sealed class Reference
        {
            internal GameObject m_Root;
            internal string m_Path;
            internal Type m_Type;
            internal Action<object> m_Assign;
            internal string m_Prefab;
        }

        private readonly List<Reference> m_References = new List<Reference>();
        private GameObject m_Root;
        private string m_Path;
        private int m_Depth;

        private PrefabLoader()
        {
            m_UseProperties = true;
        }

        // NOTE: The prefab tree of Resources/<path>.json, or null when there is none.
        internal static GameObject Load(string path)
        {
            var node = ReadJson(path);
            if (node == null)
            {
                return null;
            }
            var loader = new PrefabLoader();
            Headless.s_AssetMode++;
            try
            {
                var root = loader.BuildPrefab(node, path);
                loader.ResolveReferences();
                return root;
            }
            finally
            {
                Headless.s_AssetMode--;
            }
        }

        internal static bool IsPrefab(Dictionary<string, object> node)
        {
            return node.ContainsKey("components") || node.ContainsKey("children");
        }

        internal static Dictionary<string, object> ReadJson(string path)
        {
            var file = Path.Combine(Headless.ResourcesPath, path + ".json");
            if (!File.Exists(file))
            {
                return null;
            }
            try
            {
                return Json.Parse(File.ReadAllText(file)) as Dictionary<string, object>;
            }
            catch (ArgumentException e)
            {
                Debug.LogError("Resources/" + path + ".json: " + e.Message);
                return null;
            }
        }

        // NOTE: A type by short or full name: exact full name first, then the game's (global namespace), then UnityEngine's.
        internal static Type FindType(string name, Type baseType)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            var key = baseType.FullName + "|" + name;
            Type found;
            if (s_Types.TryGetValue(key, out found))
            {
                return found;
            }
            var candidates = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(Types)
                .Where(t => t != null && !t.IsGenericTypeDefinition && baseType.IsAssignableFrom(t) && (t.FullName == name || t.Name == name))
                .ToArray();
            found = candidates.FirstOrDefault(t => t.FullName == name)
                ?? candidates.FirstOrDefault(t => t.Namespace == null)
                ?? candidates.FirstOrDefault(t => t.Namespace.StartsWith("UnityEngine"))
                ?? candidates.FirstOrDefault();
            if (found != null)
            {
                s_Types[key] = found;
            }
            return found;
        }

        private static IEnumerable<Type> Types(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types;
            }
        }

        private static string LastSegment(string path)
        {
            return path.Substring(path.LastIndexOf('/') + 1);
        }

        private GameObject BuildPrefab(Dictionary<string, object> node, string path)
        {
            var outerRoot = m_Root;
            var outerPath = m_Path;
            m_Root = null;
            m_Path = path;
            try
            {
                return BuildNode(node, null, LastSegment(path));
            }
            finally
            {
                m_Root = outerRoot;
                m_Path = outerPath;
            }
        }

        private GameObject BuildNode(Dictionary<string, object> node, Transform parent, string defaultName)
        {
            object nested;
            if (node.TryGetValue("prefab", out nested) && nested != null)
            {
                return BuildNestedPrefab(nested.ToString(), node, parent);
            }
            object name;
            var go = new GameObject(node.TryGetValue("name", out name) && name != null ? name.ToString() : defaultName);
            if (m_Root == null)
            {
                m_Root = go;
            }
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            Apply(go, node);
            return go;
        }

        private GameObject BuildNestedPrefab(string reference, Dictionary<string, object> node, Transform parent)
        {
            var path = PrefabPath(reference);
            var nestedNode = ReadJson(path);
            GameObject go;
            if (nestedNode == null || m_Depth > 20)
            {
                Debug.LogError("Prefab " + m_Path + ": no prefab Resources/" + reference + ".json for a child (or nesting too deep).");
                go = new GameObject(LastSegment(reference));
            }
            else
            {
                m_Depth++;
                go = BuildPrefab(nestedNode, path);
                m_Depth--;
            }
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            Apply(go, node);
            return go;
        }

        private string PrefabPath(string reference)
        {
            var folder = m_Path.Contains("/") ? m_Path.Substring(0, m_Path.LastIndexOf('/') + 1) : "";
            foreach (var candidate in new[] { reference, folder + reference, "Prefabs/" + reference })
            {
                if (File.Exists(Path.Combine(Headless.ResourcesPath, candidate + ".json")))
                {
                    return candidate;
                }
            }
            return reference;
        }

        private void Apply(GameObject go, Dictionary<string, object> node)
        {
            object value;
            if (node.TryGetValue("name", out value) && value != null)
            {
                go.name = value.ToString();
            }
            if (node.TryGetValue("layer", out value))
            {
                go.layer = (int)Read(value, typeof(int), go.layer, null);
            }
            if (node.TryGetValue("tag", out value) && value != null)
            {
                go.tag = value.ToString();
            }
            if (node.TryGetValue("position", out value))
            {
                go.transform.localPosition = (Vector3)Read(value, typeof(Vector3), go.transform.localPosition, null);
            }
            if (node.TryGetValue("rotation", out value))
            {
                go.transform.localEulerAngles = (Vector3)Read(value, typeof(Vector3), go.transform.localEulerAngles, null);
            }
            if (node.TryGetValue("scale", out value))
            {
                go.transform.localScale = (Vector3)Read(value, typeof(Vector3), go.transform.localScale, null);
            }
            if (node.TryGetValue("rect", out value) && !(value is bool && !(bool)value) && value != null)
            {
                var rect = go.EnsureRectTransform();
                if (value is Dictionary<string, object>)
                {
                    Overwrite((Dictionary<string, object>)value, rect);
                }
            }
            if (node.TryGetValue("components", out value) && value is List<object>)
            {
                var claimed = new HashSet<Component>();
                foreach (var entry in ((List<object>)value).OfType<Dictionary<string, object>>())
                {
                    AddComponent(go, entry, claimed);
                }
            }
            if (node.TryGetValue("children", out value) && value is List<object>)
            {
                foreach (var child in ((List<object>)value).OfType<Dictionary<string, object>>())
                {
                    BuildNode(child, go.transform, "GameObject");
                }
            }
            if (node.TryGetValue("active", out value) && value is bool)
            {
                go.SetActive((bool)value);
            }
            foreach (var key in node.Keys.Where(k => !NODE_KEYS.Contains(k)))
            {
                Debug.LogWarning("Prefab " + m_Path + ": unknown key '" + key + "' on " + go.name + ".");
            }
        }

        private void AddComponent(GameObject go, Dictionary<string, object> entry, HashSet<Component> claimed)
        {
            object typeName;
            entry.TryGetValue("type", out typeName);
            var name = typeName == null ? "" : typeName.ToString();
            Component component;
            if (name == "Transform" || name == "UnityEngine.Transform")
            {
                component = go.transform;
            }
            else if (name == "RectTransform" || name == "UnityEngine.RectTransform")
            {
                component = go.EnsureRectTransform();
            }
            else
            {
                var type = FindType(name, typeof(Component));
                if (type == null || type.IsAbstract)
                {
                    Debug.LogError("Prefab " + m_Path + ": no component type '" + name + "' (on " + go.name + ").");
                    return;
                }
                component = go.m_Components.FirstOrDefault(c => c.GetType() == type && !claimed.Contains(c)) ?? go.AddComponent(type);
            }
            claimed.Add(component);
            // NOTE: "type" names the component; a component's own type field (Image.type) is set as "m_Type".
            Overwrite(entry.Where(e => e.Key != "type").ToDictionary(e => e.Key, e => e.Value), component);
        }

        protected override void Unknown(object target, string key)
        {
            Debug.LogWarning("Prefab " + m_Path + ": " + target.GetType().Name + " has no field or property '" + key + "'.");
        }

        protected override void Defer(string path, Type type, Action<object> assign)
        {
            if (assign == null)
            {
                return;
            }
            m_References.Add(new Reference { m_Root = m_Root, m_Path = path, m_Type = type, m_Assign = assign, m_Prefab = m_Path });
        }

        private void ResolveReferences()
        {
            foreach (var reference in m_References)
            {
                var target = reference.m_Path.Trim('/').Length == 0 ? reference.m_Root.transform : reference.m_Root.transform.Find(reference.m_Path);
                if (target == null)
                {
                    Debug.LogError("Prefab " + reference.m_Prefab + ": no object '" + reference.m_Path + "' for a reference.");
                    continue;
                }
                Object value;
                if (reference.m_Type == typeof(GameObject) || reference.m_Type == typeof(Object))
                {
                    value = target.gameObject;
                }
                else
                {
                    value = target.gameObject.GetComponent(reference.m_Type);
                }
                if (value == null)
                {
                    Debug.LogError("Prefab " + reference.m_Prefab + ": '" + reference.m_Path + "' has no " + reference.m_Type.Name + " for a reference.");
                    continue;
                }
                reference.m_Assign(value);
            }
        }
    }
}

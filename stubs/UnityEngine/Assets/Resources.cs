// Headless UnityEngine stand-in: Resources, the JSON/text assets under Headless.ResourcesPath and art placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly string[] TEXT_EXTENSIONS = { ".txt", ".xml", ".json", ".bytes", ".csv", ".html", ".htm", ".yaml" };

        private static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        private static readonly HashSet<string> s_Loading = new HashSet<string>();

        internal static void ClearCache()
        {
            s_Cache.Clear();
            s_Loading.Clear();
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null)
            {
                return null;
            }
            var type = systemTypeInstance ?? typeof(Object);
            path = path.Replace('\\', '/').Trim('/');
            if (type == typeof(Object))
            {
                var node = PrefabLoader.ReadJson(path);
                return node != null && PrefabLoader.IsPrefab(node) ? LoadPrefab(path) : (Object)LoadText(path);
            }
            if (type == typeof(GameObject))
            {
                return LoadPrefab(path);
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                var prefab = LoadPrefab(path);
                return prefab != null ? prefab.GetComponent(type) : null;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                return LoadScriptable(path, type);
            }
            if (type == typeof(TextAsset))
            {
                return LoadText(path);
            }
            // Any other asset type gives an empty object named after the last path segment, even
            // when no such asset exists. Texture is created as Texture2D, and each object is
            // cached by type and path. Unity returns null for a path that has no asset.
            if (typeof(Object).IsAssignableFrom(type))
            {
                return LoadPlaceholder(path, type == typeof(Texture) ? typeof(Texture2D) : type);
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return LoadAll(path, typeof(T)).Cast<T>().ToArray();
        }

        // NOTE: The asset at that path, or every asset of the type in that folder and below (art is absent: none).
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var type = systemTypeInstance ?? typeof(Object);
            path = (path ?? "").Replace('\\', '/').Trim('/');
            var names = new List<string>();
            var folder = Path.Combine(Headless.ResourcesPath, path);
            if (TEXT_EXTENSIONS.Any(e => File.Exists(folder + e)))
            {
                names.Add(path);
            }
            if (Directory.Exists(folder))
            {
                names.AddRange(Directory.GetFiles(folder, "*", SearchOption.AllDirectories)
                    .Where(f => TEXT_EXTENSIONS.Contains(Path.GetExtension(f).ToLowerInvariant()))
                    .Select(f => Path.GetRelativePath(Headless.ResourcesPath, f).Replace('\\', '/'))
                    .Select(f => f.Substring(0, f.Length - Path.GetExtension(f).Length))
                    .Distinct()
                    .OrderBy(f => f, StringComparer.Ordinal));
            }
            var result = new List<Object>();
            foreach (var name in names)
            {
                var node = PrefabLoader.ReadJson(name);
                bool prefab = node != null && PrefabLoader.IsPrefab(node);
                Object asset = null;
                if (type == typeof(Object) || type == typeof(TextAsset))
                {
                    asset = Load(name, type);
                }
                else if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
                {
                    asset = prefab ? Load(name, type) : null;
                }
                else if (typeof(ScriptableObject).IsAssignableFrom(type) && node != null && !prefab)
                {
                    asset = Load(name, type);
                }
                if (asset != null)
                {
                    result.Add(asset);
                }
            }
            return result.ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is unloaded, because the cache keeps every asset, and the operation is
            // already complete when it is returned. Unity unloads unreferenced assets while its
            // operation runs.
            var operation = new AsyncOperation();
            operation.Complete();
            return operation;
        }

        private static GameObject LoadPrefab(string path)
        {
            var key = "GameObject|" + path;
            Object cached;
            if (s_Cache.TryGetValue(key, out cached))
            {
                return (GameObject)cached;
            }
            if (!s_Loading.Add(key))
            {
                Debug.LogError("Resources: the prefab " + path + " refers to itself while it loads.");
                return null;
            }
            try
            {
                var prefab = PrefabLoader.Load(path);
                if (prefab != null)
                {
                    s_Cache[key] = prefab;
                }
                return prefab;
            }
            finally
            {
                s_Loading.Remove(key);
            }
        }

        private static ScriptableObject LoadScriptable(string path, Type type)
        {
            var key = "ScriptableObject|" + path;
            Object cached;
            if (s_Cache.TryGetValue(key, out cached) && type.IsInstanceOfType(cached))
            {
                return (ScriptableObject)cached;
            }
            var node = PrefabLoader.ReadJson(path);
            if (node == null)
            {
                return null;
            }
            var asset = (ScriptableObject)Activator.CreateInstance(type, true);
            asset.name = path.Substring(path.LastIndexOf('/') + 1);
            new JsonValueReader().Overwrite(node, asset);
            asset.Wake();
            s_Cache[key] = asset;
            return asset;
        }

        private static TextAsset LoadText(string path)
        {
            var key = "TextAsset|" + path;
            Object cached;
            if (s_Cache.TryGetValue(key, out cached))
            {
                return (TextAsset)cached;
            }
            foreach (var extension in TEXT_EXTENSIONS)
            {
                var file = Path.Combine(Headless.ResourcesPath, path + extension);
                if (File.Exists(file))
                {
                    var asset = new TextAsset(File.ReadAllBytes(file), path.Substring(path.LastIndexOf('/') + 1));
                    s_Cache[key] = asset;
                    return asset;
                }
            }
            return null;
        }

        private static Object LoadPlaceholder(string path, Type type)
        {
            var key = type.FullName + "|" + path;
            Object cached;
            if (s_Cache.TryGetValue(key, out cached))
            {
                return cached;
            }
            if (type.IsAbstract || type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
            {
                return null;
            }
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = path.Substring(path.LastIndexOf('/') + 1);
            s_Cache[key] = asset;
            return asset;
        }
    }
}

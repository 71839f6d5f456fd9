// Headless UnityEngine stand-in: PlayerPrefs, in PlayerPrefs.json under persistentDataPath, written on every change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private const string FILE_NAME = "PlayerPrefs.json";

        private static Dictionary<string, object> s_Values;
        private static string s_File;

        private static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values == null)
                {
                    Load();
                }
                return s_Values;
            }
        }

        internal static void Unload()
        {
            s_Values = null;
        }

        private static void Load()
        {
            s_File = Path.Combine(Application.persistentDataPath, FILE_NAME);
            s_Values = new Dictionary<string, object>();
            if (!File.Exists(s_File))
            {
                return;
            }
            try
            {
                var root = Json.Parse(File.ReadAllText(s_File)) as Dictionary<string, object>;
                foreach (var group in new[] { "ints", "floats", "strings" })
                {
                    object entries;
                    if (root == null || !root.TryGetValue(group, out entries) || !(entries is Dictionary<string, object>))
                    {
                        continue;
                    }
                    foreach (var pair in (Dictionary<string, object>)entries)
                    {
                        string text = pair.Value == null ? "" : pair.Value.ToString();
                        s_Values[pair.Key] = group == "ints" ? int.Parse(text, CultureInfo.InvariantCulture)
                            : group == "floats" ? float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture) : (object)text;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("PlayerPrefs: " + s_File + " could not be read: " + e.Message);
            }
        }

        private static void Write()
        {
            var values = Values;
            var builder = new StringBuilder("{\n");
            var groups = new[] { "ints", "floats", "strings" };
            for (int g = 0; g < groups.Length; g++)
            {
                var type = g == 0 ? typeof(int) : g == 1 ? typeof(float) : typeof(string);
                builder.Append("    \"").Append(groups[g]).Append("\": {");
                bool first = true;
                foreach (var pair in values.Where(p => p.Value.GetType() == type))
                {
                    builder.Append(first ? "\n        " : ",\n        ");
                    first = false;
                    Json.WriteString(builder, pair.Key);
                    builder.Append(": ");
                    if (type == typeof(string))
                    {
                        Json.WriteString(builder, (string)pair.Value);
                    }
                    else
                    {
                        builder.Append(Json.FormatNumber(pair.Value));
                    }
                }
                builder.Append(first ? "}" : "\n    }").Append(g < groups.Length - 1 ? ",\n" : "\n");
            }
            builder.Append("}\n");
            Directory.CreateDirectory(Path.GetDirectoryName(s_File));
            string temporary = s_File + ".tmp";
            File.WriteAllText(temporary, builder.ToString());
            File.Move(temporary, s_File, true);
        }

        private static void Set(string key, object value)
        {
            Values[key] = value;
            // Each Set rewrites the whole file at once. Unity keeps changes in memory until Save
            // is called or the application quits.
            Write();
        }

        private static T Get<T>(string key, T defaultValue)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static int GetInt(string key)
        {
            return Get(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Get(key, defaultValue);
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value);
        }

        public static float GetFloat(string key)
        {
            return Get(key, 0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            return Get(key, defaultValue);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value ?? "");
        }

        public static string GetString(string key)
        {
            return Get(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            return Get(key, defaultValue);
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key))
            {
                Write();
            }
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Write();
        }

        // NOTE: Every change is already on disk (written by Set, DeleteKey and DeleteAll); nothing left to save.
        public static void Save()
        {
        }
    }
}

// Headless UnityEngine stand-in: not a Unity type; fills serialized fields from parsed JSON by JsonUtility's rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal class JsonValueReader
    {
        // NOTE: Prefabs may also set public properties (of engine components and nested values); JsonUtility never.
        protected bool m_UseProperties;

        // NOTE: A { "ref": path } value; JsonUtility has none, so it keeps the existing value.
        protected virtual void Defer(string path, Type type, Action<object> assign)
        {
        }

        protected virtual void Unknown(object target, string key)
        {
        }

        internal void Overwrite(Dictionary<string, object> node, object target)
        {
            foreach (var field in Serialization.Fields(target.GetType()))
            {
                object value;
                if (node.TryGetValue(field.Name, out value))
                {
                    var f = field;
                    f.SetValue(target, Read(value, f.FieldType, f.GetValue(target), v => f.SetValue(target, v)));
                }
            }
            if (m_UseProperties)
            {
                var fields = Serialization.Fields(target.GetType());
                foreach (var pair in node)
                {
                    if (!fields.Any(f => f.Name == pair.Key) && !SetProperty(target, pair.Key, pair.Value))
                    {
                        Unknown(target, pair.Key);
                    }
                }
            }
        }

        // NOTE: A public settable property of that name; false if there is none.
        protected bool SetProperty(object target, string name, object value)
        {
            var property = target.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(p => p.Name == name && p.CanWrite && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0);
            if (property == null)
            {
                return false;
            }
            object existing = property.CanRead && property.GetGetMethod() != null ? property.GetValue(target) : null;
            property.SetValue(target, Read(value, property.PropertyType, existing, v => property.SetValue(target, v)));
            return true;
        }

        // NOTE: The value of a field of that type; assign is how a reference resolved later gets stored.
        internal object Read(object node, Type type, object existing, Action<object> assign)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                return ReadReference(node as Dictionary<string, object>, type, existing, assign);
            }
            if (type == typeof(string))
            {
                return node == null ? "" : node is bool ? ((bool)node ? "true" : "false") : node.ToString();
            }
            if (type.IsEnum)
            {
                return ReadEnum(node, type);
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                return ReadPrimitive(node, type);
            }
            if (type.IsArray)
            {
                var element = type.GetElementType();
                var items = node as List<object> ?? new List<object>();
                var array = Array.CreateInstance(element, items.Count);
                for (int i = 0; i < items.Count; i++)
                {
                    int index = i;
                    array.SetValue(Read(items[i], element, null, v => array.SetValue(v, index)), i);
                }
                return array;
            }
            if (Serialization.IsList(type))
            {
                var element = type.GetGenericArguments()[0];
                var items = node as List<object> ?? new List<object>();
                var list = (IList)Activator.CreateInstance(type);
                for (int i = 0; i < items.Count; i++)
                {
                    int index = i;
                    list.Add(Read(items[i], element, null, v => list[index] = v));
                }
                return list;
            }
            // A string such as "#FF8000" becomes a colour here. The pairs read as 255, 128 and 0,
            // and the missing alpha pair gives 255, so the colour is opaque. JsonUtility reads a
            // Color only from an object with r, g, b and a members.
            if ((type == typeof(Color) || type == typeof(Color32)) && node is string)
            {
                return ReadHexColor((string)node, type);
            }
            var dictionary = node as Dictionary<string, object>;
            var instance = existing ?? Serialization.Create(type);
            if (dictionary != null)
            {
                Overwrite(dictionary, instance);
            }
            return instance;
        }

        private object ReadReference(Dictionary<string, object> node, Type type, object existing, Action<object> assign)
        {
            if (node == null)
            {
                return null;
            }
            object path;
            if (node.TryGetValue("ref", out path))
            {
                Defer(path == null ? "" : path.ToString(), type, assign);
                return existing;
            }
            // A { "res": path } value loads the asset through Resources.Load. JsonUtility has no
            // such key and writes object references as an instance ID.
            if (node.TryGetValue("res", out path) && path != null)
            {
                return Resources.Load(path.ToString(), type);
            }
            return existing;
        }

        private static object ReadEnum(object node, Type type)
        {
            if (node is Json.Number)
            {
                return Enum.ToObject(type, long.Parse(node.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture));
            }
            if (node is string)
            {
                return Enum.Parse(type, (string)node, true);
            }
            return Enum.ToObject(type, 0);
        }

        private static object ReadPrimitive(object node, Type type)
        {
            if (node is bool)
            {
                node = (bool)node ? "1" : "0";
            }
            if (node == null)
            {
                return Activator.CreateInstance(type);
            }
            string text = node.ToString();
            if (type == typeof(bool))
            {
                return text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase);
            }
            if (type == typeof(char))
            {
                int code;
                return text.Length != 1 && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out code) ? (char)code : text.FirstOrDefault();
            }
            if (type == typeof(float) || type == typeof(double) || type == typeof(decimal))
            {
                return Convert.ChangeType(double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
            }
            long whole;
            if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out whole))
            {
                return Convert.ChangeType(whole, type, CultureInfo.InvariantCulture);
            }
            ulong large;
            if (ulong.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out large))
            {
                return Convert.ChangeType(large, type, CultureInfo.InvariantCulture);
            }
            return Convert.ChangeType(Math.Truncate(double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture)), type, CultureInfo.InvariantCulture);
        }

        private static object ReadHexColor(string text, Type type)
        {
            var hex = text.TrimStart('#');
            Func<int, byte> part = i => i + 2 <= hex.Length ? byte.Parse(hex.Substring(i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture) : (byte)255;
            var color = new Color32(part(0), part(2), part(4), part(6));
            return type == typeof(Color32) ? (object)color : (Color)color;
        }
    }
}

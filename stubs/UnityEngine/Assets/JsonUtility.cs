// Headless UnityEngine stand-in: JsonUtility, Unity's field-based JSON (public and [SerializeField] fields only).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            return JsonValueWriter.Write(obj, prettyPrint);
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            }
            var target = Serialization.Create(type);
            new JsonValueReader().Overwrite(ParseObject(json), target);
            return target;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null)
            {
                throw new ArgumentNullException("objectToOverwrite");
            }
            if (string.IsNullOrEmpty(json))
            {
                return;
            }
            new JsonValueReader().Overwrite(ParseObject(json), objectToOverwrite);
        }

        private static Dictionary<string, object> ParseObject(string json)
        {
            var node = Json.Parse(json) as Dictionary<string, object>;
            if (node == null)
            {
                throw new ArgumentException("JSON must represent an object type.");
            }
            return node;
        }
    }
}

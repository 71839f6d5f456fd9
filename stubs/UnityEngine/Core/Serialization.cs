// Headless UnityEngine stand-in: Unity's serialization rules (which fields are kept), shared by Instantiate,
// prefab loading and JsonUtility.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serialization
    {
        private const BindingFlags DECLARED = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        // NOTE: Public or [SerializeField] instance fields of a serializable type, base classes first.
        internal static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] fields;
            if (s_Fields.TryGetValue(type, out fields))
            {
                return fields;
            }
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            // Backing fields of auto-properties are always dropped here, even those marked [field:
            // SerializeField], which Unity does serialize.
            fields = chain.SelectMany(t => t.GetFields(DECLARED))
                .Where(f => !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized
                    && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                    && !f.IsDefined(typeof(CompilerGeneratedAttribute), false)
                    && IsSerializable(f.FieldType))
                .ToArray();
            s_Fields[type] = fields;
            return fields;
        }

        internal static bool IsSerializable(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (type.IsArray)
            {
                var element = type.GetElementType();
                return type.GetArrayRank() == 1 && !element.IsArray && !IsList(element) && IsSerializable(element);
            }
            if (IsList(type))
            {
                var element = type.GetGenericArguments()[0];
                return !element.IsArray && !IsList(element) && IsSerializable(element);
            }
            return type.IsSerializable && !type.IsAbstract && !type.IsGenericTypeDefinition && !typeof(Delegate).IsAssignableFrom(type)
                && (type.Namespace == null || !type.Namespace.StartsWith("System"));
        }

        internal static bool IsList(Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
        }

        internal static object Create(Type type)
        {
            if (type.IsValueType)
            {
                return Activator.CreateInstance(type);
            }
            return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
        }

        // NOTE: Unity's serialization never leaves a field null: an empty string, array, list or serializable object.
        private static object Empty(Type type, int depth)
        {
            if (type == typeof(string))
            {
                return "";
            }
            if (typeof(Object).IsAssignableFrom(type) || depth > 10)
            {
                return null;
            }
            return type.IsArray ? Array.CreateInstance(type.GetElementType(), 0) : Create(type);
        }

        // NOTE: Copies serialized state; references to objects in the map point to their copies.
        internal static void CopyFields(object source, object target, IDictionary<object, object> map, int depth = 0)
        {
            foreach (var field in Fields(source.GetType()))
            {
                field.SetValue(target, CopyValue(field.GetValue(source), field.FieldType, map, depth));
            }
        }

        internal static object CopyValue(object value, Type type, IDictionary<object, object> map, int depth)
        {
            if (value == null)
            {
                return Empty(type, depth);
            }
            var reference = value as Object;
            if (reference != null)
            {
                object mapped;
                return map != null && map.TryGetValue(reference, out mapped) ? mapped : value;
            }
            if (value is string || type.IsPrimitive || type.IsEnum)
            {
                return value;
            }
            if (depth > 10)
            {
                return null;
            }
            if (type.IsArray)
            {
                var source = (Array)value;
                var element = type.GetElementType();
                var copy = Array.CreateInstance(element, source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    copy.SetValue(CopyValue(source.GetValue(i), element, map, depth + 1), i);
                }
                return copy;
            }
            if (IsList(type))
            {
                var element = type.GetGenericArguments()[0];
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value)
                {
                    copy.Add(CopyValue(item, element, map, depth + 1));
                }
                return copy;
            }
            var result = Create(value.GetType());
            CopyFields(value, result, map, depth + 1);
            return result;
        }
    }
}

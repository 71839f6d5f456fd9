// Headless UnityEngine stand-in: not a Unity type. Writes serialized fields as JSON the way JsonUtility.ToJson does.
using System;
using System.Collections;
using System.Text;

namespace UnityEngine
{
    internal static class JsonValueWriter
    {
        internal static string Write(object target, bool pretty)
        {
            var builder = new StringBuilder();
            WriteObject(builder, target, pretty, 0, 0);
            return builder.ToString();
        }

        private static void NewLine(StringBuilder builder, bool pretty, int indent)
        {
            if (pretty)
            {
                builder.Append('\n').Append(' ', indent * 4);
            }
        }

        private static void WriteObject(StringBuilder builder, object target, bool pretty, int indent, int depth)
        {
            builder.Append('{');
            bool first = true;
            foreach (var field in Serialization.Fields(target.GetType()))
            {
                builder.Append(first ? "" : ",");
                first = false;
                NewLine(builder, pretty, indent + 1);
                Json.WriteString(builder, field.Name);
                builder.Append(pretty ? ": " : ":");
                WriteValue(builder, field.GetValue(target), field.FieldType, pretty, indent + 1, depth + 1);
            }
            if (!first)
            {
                NewLine(builder, pretty, indent);
            }
            builder.Append('}');
        }

        private static void WriteValue(StringBuilder builder, object value, Type type, bool pretty, int indent, int depth)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                var reference = value as Object;
                builder.Append(pretty ? "{\"instanceID\": " : "{\"instanceID\":").Append(reference ? reference.GetInstanceID() : 0).Append('}');
            }
            else if (type == typeof(string))
            {
                Json.WriteString(builder, (string)value);
            }
            else if (type == typeof(bool))
            {
                builder.Append((bool)value ? "true" : "false");
            }
            else if (type.IsEnum)
            {
                builder.Append(Json.FormatNumber(Convert.ChangeType(value, Enum.GetUnderlyingType(type))));
            }
            else if (type == typeof(char))
            {
                builder.Append((int)(char)value);
            }
            else if (type.IsPrimitive || type == typeof(decimal))
            {
                builder.Append(Json.FormatNumber(value));
            }
            else if (type.IsArray || Serialization.IsList(type))
            {
                var element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                builder.Append('[');
                bool first = true;
                foreach (var item in (IEnumerable)value ?? new object[0])
                {
                    builder.Append(first ? "" : ",");
                    first = false;
                    NewLine(builder, pretty, indent + 1);
                    WriteValue(builder, item, element, pretty, indent + 1, depth + 1);
                }
                if (!first)
                {
                    NewLine(builder, pretty, indent);
                }
                builder.Append(']');
            }
            else if (depth > 10)
            {
                builder.Append("{}");
            }
            else
            {
                WriteObject(builder, value ?? Serialization.Create(type), pretty, indent, depth);
            }
        }
    }
}

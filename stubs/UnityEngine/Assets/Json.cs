// Headless UnityEngine stand-in: not a Unity type; a small JSON reader and writer (JsonUtility, prefabs, PlayerPrefs).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine
{
    internal static class Json
    {
        // NOTE: A number as written, so that it converts to the field's type without loss.
        internal sealed class Number
        {
            internal readonly string m_Text;

            internal Number(string text)
            {
                m_Text = text;
            }

            public override string ToString()
            {
                return m_Text;
            }
        }

        // NOTE: null, bool, string, Number, List<object> or Dictionary<string, object> (keys in file order).
        internal static object Parse(string text)
        {
            int index = 0;
            var value = ReadValue(text, ref index);
            SkipSpace(text, ref index);
            if (index < text.Length)
            {
                throw Error("unexpected text after the value", index);
            }
            return value;
        }

        private static Exception Error(string message, int index)
        {
            return new ArgumentException("JSON parse error: " + message + " at " + index + ".");
        }

        private static void SkipSpace(string text, ref int index)
        {
            while (index < text.Length && char.IsWhiteSpace(text[index]))
            {
                index++;
            }
        }

        private static object ReadValue(string text, ref int index)
        {
            SkipSpace(text, ref index);
            if (index >= text.Length)
            {
                throw Error("the document is empty or ends early", index);
            }
            char c = text[index];
            if (c == '{')
            {
                return ReadObject(text, ref index);
            }
            if (c == '[')
            {
                return ReadArray(text, ref index);
            }
            if (c == '"')
            {
                return ReadString(text, ref index);
            }
            if (c == '-' || c == '+' || c == '.' || char.IsDigit(c))
            {
                int start = index;
                while (index < text.Length && "+-.eE0123456789".IndexOf(text[index]) >= 0)
                {
                    index++;
                }
                return new Number(text.Substring(start, index - start));
            }
            foreach (var word in new[] { "true", "false", "null", "NaN", "Infinity" })
            {
                if (string.CompareOrdinal(text, index, word, 0, word.Length) == 0)
                {
                    index += word.Length;
                    return word == "true" ? true : word == "false" ? (object)false : word == "null" ? null : new Number(word);
                }
            }
            throw Error("unexpected character '" + c + "'", index);
        }

        private static Dictionary<string, object> ReadObject(string text, ref int index)
        {
            var result = new Dictionary<string, object>();
            index++;
            SkipSpace(text, ref index);
            if (index < text.Length && text[index] == '}')
            {
                index++;
                return result;
            }
            while (true)
            {
                SkipSpace(text, ref index);
                if (index >= text.Length || text[index] != '"')
                {
                    throw Error("a key was expected", index);
                }
                string key = ReadString(text, ref index);
                SkipSpace(text, ref index);
                if (index >= text.Length || text[index] != ':')
                {
                    throw Error("':' was expected", index);
                }
                index++;
                result[key] = ReadValue(text, ref index);
                SkipSpace(text, ref index);
                if (index < text.Length && text[index] == ',')
                {
                    index++;
                    continue;
                }
                if (index < text.Length && text[index] == '}')
                {
                    index++;
                    return result;
                }
                throw Error("',' or '}' was expected", index);
            }
        }

        private static List<object> ReadArray(string text, ref int index)
        {
            var result = new List<object>();
            index++;
            SkipSpace(text, ref index);
            if (index < text.Length && text[index] == ']')
            {
                index++;
                return result;
            }
            while (true)
            {
                result.Add(ReadValue(text, ref index));
                SkipSpace(text, ref index);
                if (index < text.Length && text[index] == ',')
                {
                    index++;
                    continue;
                }
                if (index < text.Length && text[index] == ']')
                {
                    index++;
                    return result;
                }
                throw Error("',' or ']' was expected", index);
            }
        }

        private static string ReadString(string text, ref int index)
        {
            var builder = new StringBuilder();
            index++;
            while (index < text.Length)
            {
                char c = text[index++];
                if (c == '"')
                {
                    return builder.ToString();
                }
                if (c != '\\')
                {
                    builder.Append(c);
                    continue;
                }
                if (index >= text.Length)
                {
                    break;
                }
                char e = text[index++];
                switch (e)
                {
                    case 'n': builder.Append('\n'); break;
                    case 'r': builder.Append('\r'); break;
                    case 't': builder.Append('\t'); break;
                    case 'b': builder.Append('\b'); break;
                    case 'f': builder.Append('\f'); break;
                    case 'u':
                        if (index + 4 > text.Length)
                        {
                            throw Error("a bad \\u escape", index);
                        }
                        builder.Append((char)int.Parse(text.Substring(index, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                        index += 4;
                        break;
                    default: builder.Append(e); break;
                }
            }
            throw Error("a string is not closed", index);
        }

        internal static void WriteString(StringBuilder builder, string value)
        {
            builder.Append('"');
            foreach (char c in value ?? "")
            {
                switch (c)
                {
                    case '"': builder.Append("\\\""); break;
                    case '\\': builder.Append("\\\\"); break;
                    case '\n': builder.Append("\\n"); break;
                    case '\r': builder.Append("\\r"); break;
                    case '\t': builder.Append("\\t"); break;
                    case '\b': builder.Append("\\b"); break;
                    case '\f': builder.Append("\\f"); break;
                    default:
                        if (c < ' ')
                        {
                            builder.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            builder.Append(c);
                        }
                        break;
                }
            }
            builder.Append('"');
        }

        // NOTE: Shortest round-trip form, invariant culture; whole floats keep ".0" as Unity writes them.
        internal static string FormatFloat(double value, bool single)
        {
            string text = single ? ((float)value).ToString("R", CultureInfo.InvariantCulture) : value.ToString("R", CultureInfo.InvariantCulture);
            if (text.IndexOfAny(new[] { '.', 'E', 'e', 'N', 'I' }) < 0)
            {
                text += ".0";
            }
            return text;
        }

        internal static string FormatNumber(object value)
        {
            if (value is float)
            {
                return FormatFloat((float)value, true);
            }
            if (value is double)
            {
                return FormatFloat((double)value, false);
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}

// Stands in for Unity's JsonUtility: fields Unity serializes (public or [SerializeField], not [NonSerialized]) to and from JSON text.
#pragma warning disable SYSLIB0050 // the [Serializable]/[NonSerialized] flags are what Unity reads too
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// ToJson writes the fields that Fields selects, base class first and in declaration order.
    /// FromJson and FromJsonOverwrite parse the text with System.Text.Json and assign only the
    /// fields present in it. UnityEngine.Object fields are never read back.
    /// </summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            StringBuilder sb = new StringBuilder();
            WriteObject(sb, obj, prettyPrint, 0);
            return sb.ToString();
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            object obj = NewInstance(type);
            using (JsonDocument doc = Parse(json)) return ReadInto(doc.RootElement, obj);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json) || objectToOverwrite == null) return;
            using (JsonDocument doc = Parse(json)) ReadInto(doc.RootElement, objectToOverwrite);
        }

        static JsonDocument Parse(string json)
        {
            try
            {
                return JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message);
            }
        }

        // ---- which fields ----
        static List<FieldInfo> Fields(Type t)
        {
            List<Type> chain = new List<Type>();
            for (Type c = t; c != null && c != typeof(object) && c != typeof(ValueType); c = c.BaseType) chain.Insert(0, c);
            List<FieldInfo> list = new List<FieldInfo>();
            foreach (Type c in chain)
            {
                if (typeof(Object).IsAssignableFrom(c) && c.Assembly == typeof(Object).Assembly) continue;
                foreach (FieldInfo f in c.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || f.IsDefined(typeof(CompilerGeneratedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false) && !IsEngineStruct(c)) continue;
                    if (!Supported(f.FieldType)) continue;
                    list.Add(f);
                }
            }
            return list;
        }

        // Maths structs (Vector3, Color, Quaternion, Rect ...) are written by their fields.
        static bool IsEngineStruct(Type t)
        {
            return t.IsValueType && !t.IsPrimitive && !t.IsEnum && t.Namespace == "UnityEngine";
        }

        static bool IsPlain(Type t)
        {
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal);
        }

        static bool IsComposite(Type t)
        {
            if (IsPlain(t) || typeof(Object).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface) return false;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsGenericType) return false;
            return IsEngineStruct(t) || (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsArray;
        }

        static Type ElementType(Type t)
        {
            if (t.IsArray && t.GetArrayRank() == 1) return t.GetElementType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
            return null;
        }

        static bool Supported(Type t)
        {
            if (IsPlain(t) || typeof(Object).IsAssignableFrom(t) || IsComposite(t)) return true;
            Type e = ElementType(t);
            return e != null && ElementType(e) == null && (IsPlain(e) || typeof(Object).IsAssignableFrom(e) || IsComposite(e));
        }

        static object NewInstance(Type t)
        {
            if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        // ---- writing ----
        static void NewLine(StringBuilder sb, bool pretty, int indent)
        {
            if (!pretty) return;
            sb.Append('\n');
            sb.Append(' ', indent * 4);
        }

        static void WriteObject(StringBuilder sb, object obj, bool pretty, int indent)
        {
            List<FieldInfo> fields = Fields(obj.GetType());
            sb.Append('{');
            for (int i = 0; i < fields.Count; i++)
            {
                if (i > 0) sb.Append(',');
                NewLine(sb, pretty, indent + 1);
                WriteString(sb, fields[i].Name);
                sb.Append(pretty ? ": " : ":");
                WriteValue(sb, fields[i].GetValue(obj), fields[i].FieldType, pretty, indent + 1);
            }
            if (fields.Count > 0) NewLine(sb, pretty, indent);
            sb.Append('}');
        }

        static void WriteValue(StringBuilder sb, object v, Type t, bool pretty, int indent)
        {
            // Every UnityEngine.Object field, null or not, is written with instanceID 0, where
            // Unity writes the referenced object's real instance ID.
            if (typeof(Object).IsAssignableFrom(t)) { sb.Append(pretty ? "{\n" + new string(' ', indent * 4 + 4) + "\"instanceID\": 0\n" + new string(' ', indent * 4) + "}" : "{\"instanceID\":0}"); return; }
            if (t == typeof(string)) { WriteString(sb, (string)v ?? ""); return; }
            if (t == typeof(bool)) { sb.Append((bool)v ? "true" : "false"); return; }
            if (t.IsEnum) { sb.Append(Convert.ToInt64(v, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)); return; }
            if (t == typeof(float)) { sb.Append(((float)v).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (t == typeof(double)) { sb.Append(((double)v).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (t == typeof(char)) { sb.Append((int)(char)v); return; }
            if (IsPlain(t)) { sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture)); return; }
            Type e = ElementType(t);
            if (e != null)
            {
                IList list = (IList)v;
                sb.Append('[');
                int n = list != null ? list.Count : 0;
                for (int i = 0; i < n; i++)
                {
                    if (i > 0) sb.Append(',');
                    NewLine(sb, pretty, indent + 1);
                    WriteValue(sb, list[i], e, pretty, indent + 1);
                }
                if (n > 0) NewLine(sb, pretty, indent);
                sb.Append(']');
                return;
            }
            WriteObject(sb, v ?? NewInstance(t), pretty, indent);
        }

        static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        // ---- reading: only the fields present change; UnityEngine.Object fields are left alone ----
        static object ReadInto(JsonElement el, object obj)
        {
            if (el.ValueKind != JsonValueKind.Object) return obj;
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                JsonElement v;
                if (!el.TryGetProperty(f.Name, out v) || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                f.SetValue(obj, ReadValue(v, f.FieldType, f.GetValue(obj)));
            }
            return obj;
        }

        static object ReadValue(JsonElement v, Type t, object current)
        {
            if (typeof(Object).IsAssignableFrom(t)) return current;
            if (IsPlain(t)) return ReadPlain(v, t, current);
            Type e = ElementType(t);
            if (e != null)
            {
                if (v.ValueKind != JsonValueKind.Array) return current;
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(e));
                foreach (JsonElement item in v.EnumerateArray()) list.Add(ReadValue(item, e, IsComposite(e) ? NewInstance(e) : Default(e)));
                if (!t.IsArray) return list;
                Array a = Array.CreateInstance(e, list.Count);
                list.CopyTo(a, 0);
                return a;
            }
            if (v.ValueKind != JsonValueKind.Object) return current;
            return ReadInto(v, current ?? NewInstance(t));
        }

        static object Default(Type t) { return t.IsValueType ? Activator.CreateInstance(t) : (t == typeof(string) ? "" : null); }

        // Lenient like Unity's: numbers and booleans may come quoted.
        static object ReadPlain(JsonElement v, Type t, object current)
        {
            string s;
            switch (v.ValueKind)
            {
                case JsonValueKind.String: s = v.GetString(); break;
                case JsonValueKind.Number: s = v.GetRawText(); break;
                case JsonValueKind.True: s = "true"; break;
                case JsonValueKind.False: s = "false"; break;
                case JsonValueKind.Null: return t == typeof(string) ? "" : current;
                default: return current;
            }
            if (t == typeof(string)) return s;
            try
            {
                if (t == typeof(bool))
                {
                    if (s == "true" || s == "True") return true;
                    if (s == "false" || s == "False") return false;
                    return double.Parse(s, CultureInfo.InvariantCulture) != 0;
                }
                if (t.IsEnum)
                {
                    double d;
                    if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return Enum.ToObject(t, (long)d);
                    return Enum.Parse(t, s, true);
                }
                if (t == typeof(char)) return s.Length == 1 && !char.IsDigit(s[0]) ? s[0] : (char)int.Parse(s, CultureInfo.InvariantCulture);
                if (t == typeof(float)) return float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
                if (t == typeof(double)) return double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
                if (t == typeof(decimal)) return decimal.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
                double n = double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
                return Convert.ChangeType(Math.Truncate(n), t, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return current;
            }
        }
    }
}

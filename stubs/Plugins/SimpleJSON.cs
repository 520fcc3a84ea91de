// Stands in for SimpleJSON, the small JSON reader/writer the scripts build and read plans with.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public class JSONNode
    {
        // A missing key or index reads as an empty node; writing through it creates the container.
        public virtual JSONNode this[string key] { get { return new JSONLazy(this, key, 0); } set { } }
        /// <summary>
        /// On a node that is neither an object nor an array, reading any key or index gives an
        /// empty lazy node here, where SimpleJSON gives null. Writing through that node is dropped,
        /// because these base setters ignore the value.
        /// </summary>
        public virtual JSONNode this[int index] { get { return new JSONLazy(this, null, index); } set { } }

        public virtual string Value { get { return ""; } set { } }
        public virtual int Count { get { return 0; } }

        public virtual void Add(string key, JSONNode item) { }
        public virtual void Add(JSONNode item) { Add(null, item); }

        public virtual int AsInt
        {
            get
            {
                int i;
                if (int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
                double d;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (int)d : 0;
            }
        }

        public virtual float AsFloat
        {
            get
            {
                float f;
                return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0f;
            }
        }

        public virtual bool AsBool
        {
            get
            {
                bool b;
                if (bool.TryParse(Value, out b)) return b;
                // Text that is neither a boolean nor a number reads as false here, and so does
                // "0". SimpleJSON instead counts any non-empty text that is not a boolean as true.
                double d;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) && d != 0;
            }
        }

        public static implicit operator JSONNode(string s) { return s == null ? null : new JSONData(s); }
        public static implicit operator string(JSONNode d) { return ReferenceEquals(d, null) ? null : d.Value; }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            Write(sb);
            return sb.ToString();
        }

        internal virtual void Write(StringBuilder sb) { }

        internal static void Quote(StringBuilder sb, string s)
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
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }
    }

    public class JSONClass : JSONNode
    {
        Dictionary<string, JSONNode> map = new Dictionary<string, JSONNode>();
        List<string> order = new List<string>();

        public override JSONNode this[string key]
        {
            get { JSONNode n; return key != null && map.TryGetValue(key, out n) ? n : new JSONLazy(this, key, 0); }
            set { Add(key, value); }
        }

        // Objects can also be read by position, in insertion order.
        public override JSONNode this[int index]
        {
            get { return index >= 0 && index < order.Count ? map[order[index]] : new JSONLazy(this, null, index); }
            set { if (index >= 0 && index < order.Count) map[order[index]] = value ?? JSONData.Null(); else Add(null, value); }
        }

        public override int Count { get { return order.Count; } }

        public override void Add(string key, JSONNode item)
        {
            // A null or empty key is stored under "" here, so a second such Add replaces the
            // first. SimpleJSON instead stores each one under a newly generated key.
            if (key == null) key = "";
            if (!map.ContainsKey(key)) order.Add(key);
            map[key] = item ?? JSONData.Null();
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('{');
            for (int i = 0; i < order.Count; i++)
            {
                if (i > 0) sb.Append(',');
                Quote(sb, order[i]);
                sb.Append(':');
                map[order[i]].Write(sb);
            }
            sb.Append('}');
        }
    }

    public class JSONArray : JSONNode
    {
        List<JSONNode> list = new List<JSONNode>();

        public override JSONNode this[int index]
        {
            get { return index >= 0 && index < list.Count ? list[index] : new JSONLazy(this, null, index); }
            // An index below 0 or at/past the end appends.
            set { if (index >= 0 && index < list.Count) list[index] = value ?? JSONData.Null(); else Add(null, value); }
        }

        public override int Count { get { return list.Count; } }

        public override void Add(string key, JSONNode item) { list.Add(item ?? JSONData.Null()); }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < list.Count; i++)
            {
                if (i > 0) sb.Append(',');
                list[i].Write(sb);
            }
            sb.Append(']');
        }
    }

    public class JSONData : JSONNode
    {
        string value;
        // True for numbers, booleans and unquoted tokens: written without quotes.
        bool bare;

        public JSONData(string v) { value = v ?? ""; }
        public JSONData(int v) { value = v.ToString(CultureInfo.InvariantCulture); bare = true; }
        public JSONData(float v) { value = v.ToString("R", CultureInfo.InvariantCulture); bare = true; }
        public JSONData(bool v) { value = v ? "true" : "false"; bare = true; }
        internal JSONData(string v, bool unquoted) { value = v; bare = unquoted; }
        internal static JSONData Null() { return new JSONData("null", true); }

        // A JSON null reads as "" (like a missing value) but is written back as null.
        public override string Value { get { return bare && value == "null" ? "" : value; } set { this.value = value ?? ""; bare = false; } }

        internal override void Write(StringBuilder sb)
        {
            if (bare) sb.Append(value);
            else Quote(sb, value);
        }
    }

    // The empty node a missing key or index gives. The first write through it puts a new
    // object (string key) or array (int index / Add) into its parent and then goes to that.
    class JSONLazy : JSONNode
    {
        JSONNode parent;
        string key;
        int index;
        JSONNode made;

        /// <summary>
        /// Unlike SimpleJSON's lazy creator, this node does not compare equal to null. So a missing
        /// key tested with == null still looks present here, while its Count stays 0 and its Value
        /// stays "".
        /// </summary>
        public JSONLazy(JSONNode parent, string key, int index) { this.parent = parent; this.key = key; this.index = index; }

        JSONNode Make(JSONNode fresh)
        {
            if (made == null)
            {
                made = fresh;
                if (key != null) parent[key] = made;
                else parent[index] = made;
            }
            return made;
        }

        public override JSONNode this[string k]
        {
            get { return made != null ? made[k] : base[k]; }
            set { Make(new JSONClass())[k] = value; }
        }

        public override JSONNode this[int i]
        {
            get { return made != null ? made[i] : base[i]; }
            set { Make(new JSONArray())[i] = value; }
        }

        public override string Value
        {
            get { return made != null ? made.Value : ""; }
            set { if (made != null) made.Value = value; else Make(new JSONData(value)); }
        }

        public override int Count { get { return made != null ? made.Count : 0; } }

        public override void Add(string k, JSONNode item)
        {
            if (made != null) made.Add(k, item);
            else if (k == null) Make(new JSONArray()).Add(item);
            else Make(new JSONClass()).Add(k, item);
        }

        // A missing node writes as nothing (an empty text).
        internal override void Write(StringBuilder sb) { if (made != null) made.Write(sb); }
    }

    public static class JSON
    {
        // Empty or blank text gives null; malformed text throws a FormatException.
        public static JSONNode Parse(string text)
        {
            if (text == null || text.Trim().Length == 0) return null;
            int pos = 0;
            JSONNode n = ReadValue(text, ref pos);
            SkipSpace(text, ref pos);
            if (pos < text.Length) throw Fail(text, pos);
            return n;
        }

        static Exception Fail(string s, int pos)
        {
            return new FormatException("JSON Parse: unexpected input at " + pos + " in: " + (s.Length > 80 ? s.Substring(0, 80) + "..." : s));
        }

        static void SkipSpace(string s, ref int pos)
        {
            while (pos < s.Length && char.IsWhiteSpace(s[pos])) pos++;
        }

        static JSONNode ReadValue(string s, ref int pos)
        {
            SkipSpace(s, ref pos);
            if (pos >= s.Length) throw Fail(s, pos);
            char c = s[pos];
            if (c == '{')
            {
                JSONClass o = new JSONClass();
                pos++;
                SkipSpace(s, ref pos);
                if (pos < s.Length && s[pos] == '}') { pos++; return o; }
                while (true)
                {
                    SkipSpace(s, ref pos);
                    if (pos >= s.Length || s[pos] != '"') throw Fail(s, pos);
                    string k = ReadString(s, ref pos);
                    SkipSpace(s, ref pos);
                    if (pos >= s.Length || s[pos] != ':') throw Fail(s, pos);
                    pos++;
                    o.Add(k, ReadValue(s, ref pos));
                    SkipSpace(s, ref pos);
                    if (pos < s.Length && s[pos] == ',') { pos++; continue; }
                    if (pos < s.Length && s[pos] == '}') { pos++; return o; }
                    throw Fail(s, pos);
                }
            }
            if (c == '[')
            {
                JSONArray a = new JSONArray();
                pos++;
                SkipSpace(s, ref pos);
                if (pos < s.Length && s[pos] == ']') { pos++; return a; }
                while (true)
                {
                    a.Add(ReadValue(s, ref pos));
                    SkipSpace(s, ref pos);
                    if (pos < s.Length && s[pos] == ',') { pos++; continue; }
                    if (pos < s.Length && s[pos] == ']') { pos++; return a; }
                    throw Fail(s, pos);
                }
            }
            if (c == '"') return new JSONData(ReadString(s, ref pos), false);
            // Numbers, true, false, null: kept as their text and written back unquoted.
            int start = pos;
            while (pos < s.Length && ",]}:\"".IndexOf(s[pos]) < 0 && !char.IsWhiteSpace(s[pos])) pos++;
            if (pos == start) throw Fail(s, pos);
            return new JSONData(s.Substring(start, pos - start), true);
        }

        static string ReadString(string s, ref int pos)
        {
            StringBuilder sb = new StringBuilder();
            pos++;
            while (pos < s.Length)
            {
                char c = s[pos++];
                if (c == '"') return sb.ToString();
                if (c != '\\') { sb.Append(c); continue; }
                if (pos >= s.Length) break;
                char e = s[pos++];
                switch (e)
                {
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'u':
                        if (pos + 4 > s.Length) throw Fail(s, pos);
                        sb.Append((char)int.Parse(s.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                        pos += 4;
                        break;
                    default: sb.Append(e); break;
                }
            }
            throw Fail(s, pos);
        }
    }
}

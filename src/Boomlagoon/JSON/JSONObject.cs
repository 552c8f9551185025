// Stand-in for Boomlagoon JSON (JSONObject, JSONValue, JSONArray), beside the JSONLogger and
// JSONValueType of the same library that src/ holds (they must share an assembly with it): a small
// parser over the members that the callers use. Parse returns null for text that is not a JSON object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Boomlagoon.JSON
{
    /// <summary>
    /// A tagged value: Type says which one property holds the content, and the others keep their
    /// defaults. For example, a number value has Str null and Boolean false.
    /// </summary>
    public class JSONValue
    {
        public JSONValueType Type { get; private set; }
        public string Str { get; private set; }
        public double Number { get; private set; }
        public JSONObject Obj { get; private set; }
        public JSONArray Array { get; private set; }
        public bool Boolean { get; private set; }

        /// <summary>
        /// Used for JSON null, which has no payload.
        /// </summary>
        public JSONValue(JSONValueType type) { Type = type; }
        public JSONValue(string str) { Type = JSONValueType.String; Str = str; }
        public JSONValue(double number) { Type = JSONValueType.Number; Number = number; }
        public JSONValue(bool boolean) { Type = JSONValueType.Boolean; Boolean = boolean; }
        public JSONValue(JSONObject obj) { Type = JSONValueType.Object; Obj = obj; }
        public JSONValue(JSONArray array) { Type = JSONValueType.Array; Array = array; }
    }

    /// <summary>
    /// Items keep their parse order, and the indexer throws for an out-of-range index as List does.
    /// </summary>
    public class JSONArray : IEnumerable<JSONValue>
    {
        private readonly List<JSONValue> values = new List<JSONValue>();

        public int Length { get { return values.Count; } }
        public JSONValue this[int index] { get { return values[index]; } }
        public void Add(JSONValue value) { values.Add(value); }

        public IEnumerator<JSONValue> GetEnumerator() { return values.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return values.GetEnumerator(); }
    }

    public class JSONObject
    {
        /// <summary>
        /// Keys compare ordinally and case-sensitively.
        /// </summary>
        private readonly Dictionary<string, JSONValue> values = new Dictionary<string, JSONValue>();

        public JSONValue this[string key]
        {
            // A missing key gives C# null, while a JSON null gives a JSONValue whose Type is Null.
            get { JSONValue v; return values.TryGetValue(key, out v) ? v : null; }
            // Setting replaces the old value, so a key repeated in the text keeps its last value.
            set { values[key] = value; }
        }

        public bool ContainsKey(string key) { return values.ContainsKey(key); }

        public static JSONObject Parse(string text)
        {
            if (string.IsNullOrEmpty(text)) return null;
            try
            {
                int i = 0;
                // Only the first value is read. A top-level array, string or number gives null,
                // and text after the closing brace is not examined.
                JSONValue v = new Reader(text).Value(ref i);
                return v.Type == JSONValueType.Object ? v.Obj : null;
            }
            catch (Exception)
            {
                // Any failure while reading, such as a FormatException from Reader or an index
                // past the end of the text, comes out as null.
                return null;
            }
        }

        private class Reader
        {
            private readonly string s;
            public Reader(string s) { this.s = s; }

            /// <summary>
            /// Throws at the end of the text, so every caller may read s[i] right after calling it.
            /// </summary>
            private void Skip(ref int i)
            {
                while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
                if (i >= s.Length) throw new FormatException("unexpected end of JSON");
            }

            private void Expect(ref int i, char c)
            {
                Skip(ref i);
                if (s[i] != c) throw new FormatException("expected '" + c + "' at " + i);
                i++;
            }

            public JSONValue Value(ref int i)
            {
                // The first non-space character picks the kind of value.
                Skip(ref i);
                char c = s[i];
                if (c == '{') return new JSONValue(Object(ref i));
                if (c == '[')
                {
                    JSONArray a = new JSONArray();
                    i++;
                    Skip(ref i);
                    // An empty array closes at once; otherwise values alternate with commas until
                    // ']'.
                    if (s[i] == ']') { i++; return new JSONValue(a); }
                    while (true)
                    {
                        a.Add(Value(ref i));
                        Skip(ref i);
                        if (s[i] == ']') { i++; return new JSONValue(a); }
                        Expect(ref i, ',');
                    }
                }
                if (c == '"') return new JSONValue(String(ref i));
                // Literals match case-sensitively and as a prefix, so "True" falls through to the
                // number reader and fails.
                if (Word(ref i, "true")) return new JSONValue(true);
                if (Word(ref i, "false")) return new JSONValue(false);
                if (Word(ref i, "null")) return new JSONValue(JSONValueType.Null);
                // A number is the longest run of sign, digit, point and exponent characters,
                // parsed with the invariant culture. "-1.5e3" gives -1500, while an empty run or
                // one like "1-2" throws.
                int start = i;
                while (i < s.Length && "+-0123456789.eE".IndexOf(s[i]) >= 0) i++;
                double d;
                if (i == start || !double.TryParse(s.Substring(start, i - start), NumberStyles.Float,
                    CultureInfo.InvariantCulture, out d))
                    throw new FormatException("bad value at " + start);
                return new JSONValue(d);
            }

            private bool Word(ref int i, string w)
            {
                // CompareOrdinal compares only the characters that remain, so near the end of the
                // text a shorter remainder compares unequal and the match fails.
                if (string.CompareOrdinal(s, i, w, 0, w.Length) != 0) return false;
                i += w.Length;
                return true;
            }

            private JSONObject Object(ref int i)
            {
                JSONObject o = new JSONObject();
                i++;
                Skip(ref i);
                if (s[i] == '}') { i++; return o; }
                while (true)
                {
                    Skip(ref i);
                    // Keys must be quoted strings; String throws on anything else.
                    string key = String(ref i);
                    Expect(ref i, ':');
                    o[key] = Value(ref i);
                    Skip(ref i);
                    if (s[i] == '}') { i++; return o; }
                    Expect(ref i, ',');
                }
            }

            private string String(ref int i)
            {
                if (s[i] != '"') throw new FormatException("expected string at " + i);
                StringBuilder sb = new StringBuilder();
                i++;
                while (true)
                {
                    // Running off the end before a closing quote throws.
                    if (i >= s.Length) throw new FormatException("unterminated string");
                    char c = s[i++];
                    if (c == '"') return sb.ToString();
                    if (c != '\\') { sb.Append(c); continue; }
                    char e = s[i++];
                    switch (e)
                    {
                        case 'n': sb.Append('\n'); break;
                        case 't': sb.Append('\t'); break;
                        case 'r': sb.Append('\r'); break;
                        case 'b': sb.Append('\b'); break;
                        case 'f': sb.Append('\f'); break;
                        case 'u': sb.Append((char)Convert.ToInt32(s.Substring(i, 4), 16)); i += 4; break;
                        // Any other escaped character stands for itself, which covers \", \\ and
                        // \/.
                        default: sb.Append(e); break;
                    }
                }
            }
        }
    }
}

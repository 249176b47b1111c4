// Stand-in for the JSONObject library's JSONObject: a JSON value (null, string, number, object, array or bool) with real parsing and printing.
// Numbers keep an integral value in i (long) and every value in n (double); text that is not JSON gives a NULL object.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL, BAKED }

    public Type type = Type.NULL;
    public List<JSONObject> list;
    public List<string> keys;
    public string str;
    public double n;
    public long i;
    public bool useInt;
    public bool b;

    public float f { get { return (float)n; } }
    public int Count { get { return list == null ? -1 : list.Count; } }
    public bool IsNull { get { return type == Type.NULL; } }
    public bool IsString { get { return type == Type.STRING; } }
    public bool IsNumber { get { return type == Type.NUMBER; } }
    public bool IsObject { get { return type == Type.OBJECT; } }
    public bool IsArray { get { return type == Type.ARRAY; } }
    public bool IsBool { get { return type == Type.BOOL; } }

    public JSONObject() { }

    public JSONObject(Type t)
    {
        type = t;
        if (t == Type.ARRAY || t == Type.OBJECT) list = new List<JSONObject>();
        if (t == Type.OBJECT) keys = new List<string>();
    }

    /// <summary>
    /// strict is ignored in this stub. In the JSONObject library, strict makes text whose first
    /// character is not [ or { give a NULL object.
    /// </summary>
    public JSONObject(string str, bool strict = false)
    {
        if (string.IsNullOrEmpty(str)) return;
        int pos = 0;
        JSONObject parsed;
        try { parsed = ParseValue(str, ref pos); }
        catch (FormatException) { return; }
        type = parsed.type; list = parsed.list; keys = parsed.keys; this.str = parsed.str; n = parsed.n; i = parsed.i; useInt = parsed.useInt; b = parsed.b;
    }

    public static implicit operator bool(JSONObject o) { return o != null; }

    public JSONObject this[int index]
    {
        get { return list != null && index >= 0 && index < list.Count ? list[index] : null; }
        set { list[index] = value; }
    }

    public JSONObject this[string name]
    {
        get { return GetField(name); }
        set { SetField(name, value); }
    }

    public JSONObject GetField(string name)
    {
        if (IsObject) for (int k = 0; k < keys.Count; k++) if (keys[k] == name) return list[k];
        return null;
    }

    public bool HasField(string name) { return IsObject && keys.Contains(name); }

    public void Add(string value) { Add(StringValue(value)); }

    public void Add(JSONObject obj)
    {
        if (obj == null) return;
        if (type != Type.ARRAY) { type = Type.ARRAY; if (list == null) list = new List<JSONObject>(); }
        list.Add(obj);
    }

    public void AddField(string name, string value) { AddField(name, StringValue(value)); }
    public void AddField(string name, int value) { AddField(name, NumberValue(value)); }
    public void AddField(string name, long value) { AddField(name, NumberValue(value)); }
    public void AddField(string name, float value) { AddField(name, new JSONObject { type = Type.NUMBER, n = value, i = (long)value }); }
    public void AddField(string name, bool value) { AddField(name, new JSONObject { type = Type.BOOL, b = value }); }

    // An array turned into an object keeps its items under "0", "1", ...
    public void AddField(string name, JSONObject obj)
    {
        if (obj == null) return;
        if (type != Type.OBJECT)
        {
            if (keys == null) keys = new List<string>();
            if (type == Type.ARRAY) for (int k = 0; k < list.Count; k++) keys.Add(k.ToString(CultureInfo.InvariantCulture));
            else if (list == null) list = new List<JSONObject>();
            type = Type.OBJECT;
        }
        keys.Add(name);
        list.Add(obj);
    }

    public void SetField(string name, JSONObject obj)
    {
        if (HasField(name)) { int k = keys.IndexOf(name); keys.RemoveAt(k); list.RemoveAt(k); }
        AddField(name, obj);
    }

    public string Print() { var sb = new StringBuilder(); Write(sb); return sb.ToString(); }
    public override string ToString() { return Print(); }

    static JSONObject StringValue(string s) { return new JSONObject { type = Type.STRING, str = s }; }
    static JSONObject NumberValue(long v) { return new JSONObject { type = Type.NUMBER, n = v, i = v, useInt = true }; }

    void Write(StringBuilder sb)
    {
        switch (type)
        {
            case Type.STRING: WriteString(sb, str); break;
            case Type.NUMBER:
                if (useInt) sb.Append(i.ToString(CultureInfo.InvariantCulture));
                else if (double.IsNaN(n)) sb.Append("NaN");
                else if (double.IsInfinity(n)) sb.Append(n > 0 ? "Infinity" : "-Infinity");
                else sb.Append(n.ToString("R", CultureInfo.InvariantCulture));
                break;
            case Type.BOOL: sb.Append(b ? "true" : "false"); break;
            case Type.OBJECT:
                sb.Append('{');
                for (int k = 0; k < list.Count; k++) { if (k > 0) sb.Append(','); WriteString(sb, keys[k]); sb.Append(':'); list[k].Write(sb); }
                sb.Append('}');
                break;
            case Type.ARRAY:
                sb.Append('[');
                for (int k = 0; k < list.Count; k++) { if (k > 0) sb.Append(','); list[k].Write(sb); }
                sb.Append(']');
                break;
            // A BAKED value prints as null here, whereas the JSONObject library writes its str out
            // unchanged as ready-made JSON.
            default: sb.Append("null"); break;
        }
    }

    static void WriteString(StringBuilder sb, string s)
    {
        sb.Append('"');
        foreach (char c in s ?? "")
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
                    if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c);
                    break;
            }
        }
        sb.Append('"');
    }

    static void SkipSpace(string s, ref int pos) { while (pos < s.Length && char.IsWhiteSpace(s[pos])) pos++; }

    static JSONObject ParseValue(string s, ref int pos)
    {
        SkipSpace(s, ref pos);
        if (pos >= s.Length) throw new FormatException();
        char c = s[pos];
        if (c == '{') return ParseObject(s, ref pos);
        if (c == '[') return ParseArray(s, ref pos);
        if (c == '"') return StringValue(ParseString(s, ref pos));
        if (Word(s, ref pos, "true")) return new JSONObject { type = Type.BOOL, b = true };
        if (Word(s, ref pos, "false")) return new JSONObject { type = Type.BOOL, b = false };
        if (Word(s, ref pos, "null")) return new JSONObject();
        if (Word(s, ref pos, "NaN")) return new JSONObject { type = Type.NUMBER, n = double.NaN };
        if (Word(s, ref pos, "Infinity")) return new JSONObject { type = Type.NUMBER, n = double.PositiveInfinity };
        if (Word(s, ref pos, "-Infinity")) return new JSONObject { type = Type.NUMBER, n = double.NegativeInfinity };
        return ParseNumber(s, ref pos);
    }

    static bool Word(string s, ref int pos, string word)
    {
        if (string.CompareOrdinal(s, pos, word, 0, word.Length) != 0) return false;
        pos += word.Length;
        return true;
    }

    static JSONObject ParseObject(string s, ref int pos)
    {
        var obj = new JSONObject(Type.OBJECT);
        pos++;
        SkipSpace(s, ref pos);
        if (pos < s.Length && s[pos] == '}') { pos++; return obj; }
        while (true)
        {
            SkipSpace(s, ref pos);
            if (pos >= s.Length || s[pos] != '"') throw new FormatException();
            string key = ParseString(s, ref pos);
            SkipSpace(s, ref pos);
            if (pos >= s.Length || s[pos] != ':') throw new FormatException();
            pos++;
            obj.keys.Add(key);
            obj.list.Add(ParseValue(s, ref pos));
            if (ListEnd(s, ref pos, '}')) return obj;
        }
    }

    static JSONObject ParseArray(string s, ref int pos)
    {
        var arr = new JSONObject(Type.ARRAY);
        pos++;
        SkipSpace(s, ref pos);
        if (pos < s.Length && s[pos] == ']') { pos++; return arr; }
        while (true)
        {
            arr.list.Add(ParseValue(s, ref pos));
            if (ListEnd(s, ref pos, ']')) return arr;
        }
    }

    // After an item: true at the closing bracket, false at a comma.
    static bool ListEnd(string s, ref int pos, char close)
    {
        SkipSpace(s, ref pos);
        if (pos >= s.Length) throw new FormatException();
        char c = s[pos++];
        if (c == close) return true;
        if (c == ',') return false;
        throw new FormatException();
    }

    static string ParseString(string s, ref int pos)
    {
        var sb = new StringBuilder();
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
                    if (pos + 4 > s.Length) throw new FormatException();
                    sb.Append((char)int.Parse(s.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                    pos += 4;
                    break;
                default: sb.Append(e); break;
            }
        }
        throw new FormatException();
    }

    static JSONObject ParseNumber(string s, ref int pos)
    {
        int start = pos;
        while (pos < s.Length && "+-0123456789.eE".IndexOf(s[pos]) >= 0) pos++;
        string token = s.Substring(start, pos - start);
        long whole;
        if (token.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && long.TryParse(token, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out whole))
            return NumberValue(whole);
        double d;
        if (!double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) throw new FormatException();
        return new JSONObject { type = Type.NUMBER, n = d, i = (long)d };
    }
}

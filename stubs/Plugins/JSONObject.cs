// Stand-in for JSONObject, the asset-store JSON parser (Defective JSONObject) that the game bundles:
// only what src/ calls (the parsing constructor, list, keys, str, IsNull, IsArray, this[string]).
using System.Collections.Generic;
using System.Globalization;
using System.Text;

public class JSONObject
{
	enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	Type type = Type.NULL;
	public List<JSONObject> list;
	public List<string> keys;
	public string str;

	public bool IsNull { get { return type == Type.NULL; } }
	public bool IsArray { get { return type == Type.ARRAY; } }

	/// <summary>
	/// Parses str; text that isn't JSON gives a null object. Depth is not limited.
	/// </summary>
	public JSONObject(string str, int maxDepth = -2, bool storeExcessLevels = false, bool strict = false)
	{
		if (string.IsNullOrEmpty(str))
			return;

		int at = 0;
		JSONObject parsed = null;
		try
		{
			parsed = Parse(str, ref at);
			SkipSpace(str, ref at);
			if (at != str.Length)
				parsed = null;
		}
		catch (System.SystemException) { }
		if (parsed == null)
			return;

		type = parsed.type;
		list = parsed.list;
		keys = parsed.keys;
		this.str = parsed.str;
	}

	JSONObject() { }

	public JSONObject this[string key]
	{
		get
		{
			if (type != Type.OBJECT)
				return null;
			int i = keys.IndexOf(key);
			return i < 0 ? null : list[i];
		}
	}

	static void SkipSpace(string s, ref int at)
	{
		while (at < s.Length && char.IsWhiteSpace(s[at]))
			at++;
	}

	static JSONObject Parse(string s, ref int at)
	{
		SkipSpace(s, ref at);
		JSONObject obj = new JSONObject();
		char c = s[at];
		if (c == '{' || c == '[')
		{
			at++;
			obj.type = c == '{' ? Type.OBJECT : Type.ARRAY;
			obj.list = new List<JSONObject>();
			obj.keys = c == '{' ? new List<string>() : null;
			char close = c == '{' ? '}' : ']';
			SkipSpace(s, ref at);
			if (s[at] == close) { at++; return obj; }
			while (true)
			{
				SkipSpace(s, ref at);
				if (obj.type == Type.OBJECT)
				{
					if (s[at] != '"')
						throw new System.FormatException();
					obj.keys.Add(ParseString(s, ref at));
					SkipSpace(s, ref at);
					if (s[at++] != ':')
						throw new System.FormatException();
				}
				obj.list.Add(Parse(s, ref at));
				SkipSpace(s, ref at);
				char next = s[at++];
				if (next == close)
					return obj;
				if (next != ',')
					throw new System.FormatException();
			}
		}
		if (c == '"')
		{
			obj.type = Type.STRING;
			obj.str = ParseString(s, ref at);
			return obj;
		}
		int start = at;
		while (at < s.Length && ",]} \t\r\n".IndexOf(s[at]) < 0)
			at++;
		string token = s.Substring(start, at - start);
		if (token == "null")
			return obj;
		// The token's number or bool value is only checked here and then dropped, unlike the
		// bundled JSONObject, which keeps it in its number and bool fields, so this stub can tell
		// a caller only the type.
		obj.type = token == "true" || token == "false" ? Type.BOOL : Type.NUMBER;
		if (obj.type == Type.NUMBER)
			double.Parse(token, NumberStyles.Float, CultureInfo.InvariantCulture);
		return obj;
	}

	static string ParseString(string s, ref int at)
	{
		StringBuilder sb = new StringBuilder();
		at++;
		while (s[at] != '"')
		{
			char c = s[at++];
			if (c != '\\')
			{
				sb.Append(c);
				continue;
			}
			c = s[at++];
			switch (c)
			{
				case 'n': sb.Append('\n'); break;
				case 't': sb.Append('\t'); break;
				case 'r': sb.Append('\r'); break;
				case 'b': sb.Append('\b'); break;
				case 'f': sb.Append('\f'); break;
				case 'u': sb.Append((char)int.Parse(s.Substring(at, 4), NumberStyles.HexNumber)); at += 4; break;
				default: sb.Append(c); break;
			}
		}
		at++;
		return sb.ToString();
	}
}

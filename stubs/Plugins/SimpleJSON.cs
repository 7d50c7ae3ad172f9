// Replacement for the SimpleJSON library (old JSONClass/JSONData naming), written for the members src uses:
// parse JSON text into nodes, read them by key/index, build arrays/objects and write them back as JSON text.
// A missing key or index gives a node that equals null, converts to a null string and has Value "".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string aJSON) => JSONNode.Parse(aJSON);
	}

	public abstract class JSONNode
	{
		public virtual JSONNode this[string aKey] => JSONNull.Missing;
		public virtual JSONNode this[int aIndex] => JSONNull.Missing;
		public virtual string Value => "";
		public virtual int Count => 0;

		public virtual void Add(string aKey, JSONNode aItem) { }
		public virtual void Add(JSONNode aItem) => Add(null, aItem);

		internal abstract void Write(StringBuilder sb);

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			Write(sb);
			return sb.ToString();
		}

		static bool IsNull(object o) => o is null || o is JSONNull;

		public static implicit operator string(JSONNode d) => IsNull(d) ? null : d.Value;

		public static bool operator ==(JSONNode a, object b)
		{
			if (IsNull(a) || IsNull(b))
				return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(JSONNode a, object b) => !(a == b);
		public override bool Equals(object obj) => this == obj;
		public override int GetHashCode() => base.GetHashCode();

		// Empty or blank text gives null; text that is not JSON throws a FormatException.
		public static JSONNode Parse(string aJSON)
		{
			if (string.IsNullOrWhiteSpace(aJSON))
				return null;
			Reader r = new Reader(aJSON);
			JSONNode node = r.ReadValue();
			r.SkipBlank();
			if (r.pos < aJSON.Length)
				throw r.Error("unexpected text after the value");
			return node;
		}

		internal static void WriteString(StringBuilder sb, string s)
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
						if (c < ' ')
							sb.Append("\\u").Append(((int)c).ToString("x4"));
						else
							sb.Append(c);
						break;
				}
			}
			sb.Append('"');
		}

		sealed class Reader
		{
			readonly string s;
			public int pos;

			public Reader(string text) { s = text; }

			public FormatException Error(string what) => new FormatException("JSON parse error at " + pos + ": " + what);

			public void SkipBlank()
			{
				while (pos < s.Length && char.IsWhiteSpace(s[pos]))
					pos++;
			}

			public JSONNode ReadValue()
			{
				SkipBlank();
				if (pos >= s.Length)
					throw Error("a value is missing");
				char c = s[pos];
				if (c == '{')
					return ReadObject();
				if (c == '[')
					return ReadArray();
				if (c == '"')
					return new JSONData(ReadString());
				if (c == '-' || (c >= '0' && c <= '9'))
					return ReadNumber();
				if (Word("true"))
					return new JSONData("true", true);
				if (Word("false"))
					return new JSONData("false", true);
				if (Word("null"))
					return JSONNull.Literal;
				throw Error("unexpected character '" + c + "'");
			}

			bool Word(string w)
			{
				if (string.CompareOrdinal(s, pos, w, 0, w.Length) != 0)
					return false;
				pos += w.Length;
				return true;
			}

			JSONNode ReadObject()
			{
				JSONClass obj = new JSONClass();
				pos++;
				SkipBlank();
				if (pos < s.Length && s[pos] == '}')
				{
					pos++;
					return obj;
				}
				while (true)
				{
					SkipBlank();
					if (pos >= s.Length || s[pos] != '"')
						throw Error("a key string is expected");
					string key = ReadString();
					SkipBlank();
					if (pos >= s.Length || s[pos] != ':')
						throw Error("':' is expected");
					pos++;
					obj.Add(key, ReadValue());
					SkipBlank();
					if (pos < s.Length && s[pos] == ',')
					{
						pos++;
						continue;
					}
					if (pos < s.Length && s[pos] == '}')
					{
						pos++;
						return obj;
					}
					throw Error("',' or '}' is expected");
				}
			}

			JSONNode ReadArray()
			{
				JSONArray arr = new JSONArray();
				pos++;
				SkipBlank();
				if (pos < s.Length && s[pos] == ']')
				{
					pos++;
					return arr;
				}
				while (true)
				{
					arr.Add(ReadValue());
					SkipBlank();
					if (pos < s.Length && s[pos] == ',')
					{
						pos++;
						continue;
					}
					if (pos < s.Length && s[pos] == ']')
					{
						pos++;
						return arr;
					}
					throw Error("',' or ']' is expected");
				}
			}

			string ReadString()
			{
				StringBuilder sb = new StringBuilder();
				pos++;
				while (true)
				{
					if (pos >= s.Length)
						throw Error("unterminated string");
					char c = s[pos++];
					if (c == '"')
						return sb.ToString();
					if (c != '\\')
					{
						sb.Append(c);
						continue;
					}
					if (pos >= s.Length)
						throw Error("unterminated escape");
					char e = s[pos++];
					switch (e)
					{
						case '"': sb.Append('"'); break;
						case '\\': sb.Append('\\'); break;
						case '/': sb.Append('/'); break;
						case 'b': sb.Append('\b'); break;
						case 'f': sb.Append('\f'); break;
						case 'n': sb.Append('\n'); break;
						case 'r': sb.Append('\r'); break;
						case 't': sb.Append('\t'); break;
						case 'u':
							if (pos + 4 > s.Length || !int.TryParse(s.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int code))
								throw Error("bad \\u escape");
							sb.Append((char)code);
							pos += 4;
							break;
						default: throw Error("bad escape '\\" + e + "'");
					}
				}
			}

			JSONNode ReadNumber()
			{
				int start = pos;
				if (s[pos] == '-')
					pos++;
				while (pos < s.Length && "0123456789.eE+-".IndexOf(s[pos]) >= 0)
					pos++;
				string text = s.Substring(start, pos - start);
				if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out _))
					throw Error("bad number '" + text + "'");
				return new JSONData(text, true);
			}
		}
	}

	// A string, or (from parsing) a number or true/false kept as its JSON text.
	public class JSONData : JSONNode
	{
		readonly string m_data;
		readonly bool m_raw;

		public JSONData(string aData) { m_data = aData ?? ""; }
		internal JSONData(string text, bool raw) { m_data = text; m_raw = raw; }

		public override string Value => m_data;

		internal override void Write(StringBuilder sb)
		{
			if (m_raw)
				sb.Append(m_data);
			else
				WriteString(sb, m_data);
		}
	}

	public class JSONArray : JSONNode
	{
		readonly List<JSONNode> m_list = new List<JSONNode>();

		public override JSONNode this[int aIndex] => aIndex >= 0 && aIndex < m_list.Count ? m_list[aIndex] : JSONNull.Missing;

		public override int Count => m_list.Count;

		public override void Add(string aKey, JSONNode aItem) => m_list.Add(aItem ?? JSONNull.Literal);

		internal override void Write(StringBuilder sb)
		{
			sb.Append('[');
			for (int i = 0; i < m_list.Count; i++)
			{
				if (i > 0)
					sb.Append(',');
				m_list[i].Write(sb);
			}
			sb.Append(']');
		}
	}

	public class JSONClass : JSONNode
	{
		readonly OrderedDictionary<string, JSONNode> m_dict = new OrderedDictionary<string, JSONNode>();

		public override JSONNode this[string aKey] => aKey != null && m_dict.TryGetValue(aKey, out JSONNode node) ? node : JSONNull.Missing;

		public override void Add(string aKey, JSONNode aItem) => m_dict[aKey] = aItem ?? JSONNull.Literal;

		internal override void Write(StringBuilder sb)
		{
			sb.Append('{');
			bool first = true;
			foreach (KeyValuePair<string, JSONNode> e in m_dict)
			{
				if (!first)
					sb.Append(',');
				first = false;
				WriteString(sb, e.Key);
				sb.Append(':');
				e.Value.Write(sb);
			}
			sb.Append('}');
		}
	}

	// The JSON null literal, and the node a missing key or index gives (written as nothing).
	sealed class JSONNull : JSONNode
	{
		public static readonly JSONNull Literal = new JSONNull("null");
		public static readonly JSONNull Missing = new JSONNull("");

		readonly string m_text;

		JSONNull(string text) { m_text = text; }

		internal override void Write(StringBuilder sb) => sb.Append(m_text);
	}
}

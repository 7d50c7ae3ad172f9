// Replacement for the MiniJSON library (MiniJSON.Json), written for the member src uses: Deserialize turns JSON
// text into Dictionary<string, object> / List<object> / long / double / string / bool / null; text that is not
// JSON (or null) gives null.
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null)
				return null;
			Reader r = new Reader(json);
			if (!r.TryValue(out object value))
				return null;
			r.SkipBlank();
			return r.pos == json.Length ? value : null;
		}

		sealed class Reader
		{
			readonly string s;
			public int pos;

			public Reader(string text) { s = text; }

			public void SkipBlank()
			{
				while (pos < s.Length && char.IsWhiteSpace(s[pos]))
					pos++;
			}

			bool Take(char c)
			{
				SkipBlank();
				if (pos < s.Length && s[pos] == c)
				{
					pos++;
					return true;
				}
				return false;
			}

			bool Word(string w)
			{
				if (string.CompareOrdinal(s, pos, w, 0, w.Length) != 0)
					return false;
				pos += w.Length;
				return true;
			}

			public bool TryValue(out object value)
			{
				value = null;
				SkipBlank();
				if (pos >= s.Length)
					return false;
				char c = s[pos];
				if (c == '{')
					return TryObject(out value);
				if (c == '[')
					return TryArray(out value);
				if (c == '"')
				{
					bool ok = TryString(out string str);
					value = str;
					return ok;
				}
				if (c == '-' || (c >= '0' && c <= '9'))
					return TryNumber(out value);
				if (Word("true")) { value = true; return true; }
				if (Word("false")) { value = false; return true; }
				if (Word("null")) return true;
				return false;
			}

			bool TryObject(out object value)
			{
				Dictionary<string, object> dict = new Dictionary<string, object>();
				value = dict;
				pos++;
				if (Take('}'))
					return true;
				do
				{
					SkipBlank();
					if (pos >= s.Length || s[pos] != '"' || !TryString(out string key) || !Take(':') || !TryValue(out object item))
						return false;
					dict[key] = item;
				}
				while (Take(','));
				return Take('}');
			}

			bool TryArray(out object value)
			{
				List<object> list = new List<object>();
				value = list;
				pos++;
				if (Take(']'))
					return true;
				do
				{
					if (!TryValue(out object item))
						return false;
					list.Add(item);
				}
				while (Take(','));
				return Take(']');
			}

			bool TryString(out string value)
			{
				value = null;
				StringBuilder sb = new StringBuilder();
				pos++;
				while (pos < s.Length)
				{
					char c = s[pos++];
					if (c == '"')
					{
						value = sb.ToString();
						return true;
					}
					if (c != '\\')
					{
						sb.Append(c);
						continue;
					}
					if (pos >= s.Length)
						return false;
					char e = s[pos++];
					switch (e)
					{
						case '"': case '\\': case '/': sb.Append(e); break;
						case 'b': sb.Append('\b'); break;
						case 'f': sb.Append('\f'); break;
						case 'n': sb.Append('\n'); break;
						case 'r': sb.Append('\r'); break;
						case 't': sb.Append('\t'); break;
						case 'u':
							if (pos + 4 > s.Length || !int.TryParse(s.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int code))
								return false;
							sb.Append((char)code);
							pos += 4;
							break;
						default: return false;
					}
				}
				return false;
			}

			bool TryNumber(out object value)
			{
				value = null;
				int start = pos;
				if (s[pos] == '-')
					pos++;
				while (pos < s.Length && "0123456789.eE+-".IndexOf(s[pos]) >= 0)
					pos++;
				string text = s.Substring(start, pos - start);
				if (text.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && long.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out long whole))
				{
					value = whole;
					return true;
				}
				if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double real))
					return false;
				value = real;
				return true;
			}
		}
	}
}

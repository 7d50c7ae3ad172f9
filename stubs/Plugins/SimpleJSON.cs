// Replacement for the SimpleJSON library (old JSONClass/JSONData naming), written for the members src uses:
// parse JSON text into nodes, read them by key/index, build arrays/objects and write them back as JSON text.
// A missing key or index gives a node that equals null, converts to a null string and has Value "".
using System.Collections.Generic;
using System.Text;
using System.Text.Json;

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

		// Empty or blank text gives null; text that is not JSON throws (System.Text.Json does the parsing).
		public static JSONNode Parse(string aJSON)
		{
			if (string.IsNullOrWhiteSpace(aJSON))
				return null;
			using (JsonDocument doc = JsonDocument.Parse(aJSON))
				return From(doc.RootElement);
		}

		static JSONNode From(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					JSONClass obj = new JSONClass();
					foreach (JsonProperty p in e.EnumerateObject())
						obj.Add(p.Name, From(p.Value));
					return obj;
				case JsonValueKind.Array:
					JSONArray arr = new JSONArray();
					foreach (JsonElement item in e.EnumerateArray())
						arr.Add(From(item));
					return arr;
				case JsonValueKind.String: return new JSONData(e.GetString());
				case JsonValueKind.Null: return JSONNull.Literal;
				default: return new JSONData(e.GetRawText(), true);
			}
		}

		internal static void WriteString(StringBuilder sb, string s) => sb.Append(JsonSerializer.Serialize(s));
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

// Stand-in for SimpleJSON: JSONNode, JSONClass and JSONData, with Parse and ToString for objects and string values.
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
	// A plain JSONNode is the value of a key that is not there: it equals null and reads as 0.
	public class JSONNode
	{
		public virtual string Value { get { return null; } }

		/// <summary>
		/// Setting a key on a missing value is dropped in this stub, unlike SimpleJSON, whose node
		/// for a missing key adds itself to its parent as a new object when a key is set on it.
		/// </summary>
		public virtual JSONNode this[string key] { get { return new JSONNode(); } set { } }

		public int AsInt { get { int v; int.TryParse(Value, out v); return v; } }

		public static implicit operator string(JSONNode node) { return (object)node == null ? null : node.Value; }

		public static bool operator ==(JSONNode a, object b)
		{
			bool aMissing = (object)a == null || a.GetType() == typeof(JSONNode);
			if (b == null)
				return aMissing;
			// Compares the node's value with the string here, whereas SimpleJSON's == compares a
			// node with a non-null object by reference, so a string never equals a node there.
			if (b is string)
				return !aMissing && a.Value == (string)b;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(JSONNode a, object b) { return !(a == b); }

		public override bool Equals(object obj) { return this == obj; }
		public override int GetHashCode() { return base.GetHashCode(); }

		public override string ToString() { return "null"; }

		public static JSONNode Parse(string json)
		{
			int i = 0;
			return Read(json, ref i);
		}

		static JSONNode Read(string s, ref int i)
		{
			Skip(s, ref i);
			if (s[i] == '{') {
				JSONClass obj = new JSONClass();
				i++;
				Skip(s, ref i);
				while (s[i] != '}') {
					string key = ReadString(s, ref i);
					Skip(s, ref i);
					i++;	// ':'
					obj[key] = Read(s, ref i);
					Skip(s, ref i);
					if (s[i] == ',') {
						i++;
						Skip(s, ref i);
					}
				}
				i++;
				return obj;
			}
			if (s[i] == '"')
				return new JSONData(ReadString(s, ref i));
			// A '[' is not read as an array, unlike in SimpleJSON: the bare token runs on to the
			// next comma, brace, closing bracket or whitespace and is kept as a string.
			int start = i;
			while (i < s.Length && ",}] \t\r\n".IndexOf(s[i]) < 0)
				i++;
			return new JSONData(s.Substring(start, i - start));
		}

		static void Skip(string s, ref int i)
		{
			while (char.IsWhiteSpace(s[i]))
				i++;
		}

		static string ReadString(string s, ref int i)
		{
			StringBuilder sb = new StringBuilder();
			for (i++; s[i] != '"'; i++) {
				char c = s[i];
				if (c == '\\') {
					c = s[++i];
					switch (c) {
						case 'n': c = '\n'; break;
						case 'r': c = '\r'; break;
						case 't': c = '\t'; break;
						case 'b': c = '\b'; break;
						case 'f': c = '\f'; break;
						case 'u': c = (char)System.Convert.ToInt32(s.Substring(i + 1, 4), 16); i += 4; break;
					}
				}
				sb.Append(c);
			}
			i++;
			return sb.ToString();
		}

		internal static string Quote(string s)
		{
			StringBuilder sb = new StringBuilder("\"");
			foreach (char c in s) {
				if (c == '"' || c == '\\') sb.Append('\\').Append(c);
				else if (c == '\n') sb.Append("\\n");
				else if (c == '\r') sb.Append("\\r");
				else if (c == '\t') sb.Append("\\t");
				else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
				else sb.Append(c);
			}
			return sb.Append('"').ToString();
		}
	}

	public class JSONClass : JSONNode
	{
		readonly Dictionary<string, JSONNode> items = new Dictionary<string, JSONNode>();

		public override string Value { get { return ""; } }

		public override JSONNode this[string key] {
			get { JSONNode n; return items.TryGetValue(key, out n) ? n : new JSONNode(); }
			set { items[key] = value; }
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder("{");
			foreach (KeyValuePair<string, JSONNode> kv in items) {
				if (sb.Length > 1)
					sb.Append(',');
				sb.Append(Quote(kv.Key)).Append(':').Append(kv.Value.ToString());
			}
			return sb.Append('}').ToString();
		}
	}

	public class JSONData : JSONNode
	{
		readonly string value;

		public JSONData(string value) { this.value = value; }
		public JSONData(int value) { this.value = value.ToString(); }

		public override string Value { get { return value; } }

		public override string ToString() { return Quote(value); }
	}
}

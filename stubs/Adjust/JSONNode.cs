// Stands in for the SimpleJSON base bundled with the Adjust SDK (com.adjust.sdk.JSONNode), from
// which src/com/adjust/sdk/JSONClass.cs derives JSONClass (objects) and JSONArray (arrays).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace com.adjust.sdk
{
	public abstract class JSONNode
	{
		public virtual JSONNode this[int aIndex] { get { return null; } set { } }
		public virtual JSONNode this[string aKey] { get { return null; } set { } }
		public virtual string Value { get { return string.Empty; } set { } }
		public virtual int Count { get { return 0; } }

		public virtual void Add(string aKey, JSONNode aItem) { }
		public virtual void Add(JSONNode aItem) { Add(string.Empty, aItem); }
		public virtual JSONNode Remove(string aKey) { return null; }
		public virtual JSONNode Remove(int aIndex) { return null; }
		public virtual JSONNode Remove(JSONNode aNode) { return aNode; }
		public virtual IEnumerable<JSONNode> Childs { get { yield break; } }

		public virtual string ToString(string aPrefix) { return ToString(); }
		public abstract void Serialize(BinaryWriter aWriter);

		public static implicit operator JSONNode(string s) { return new JSONData(s); }

		// JSON string escaping, the same as the JSON writer of the Boomlagoon stand-in, without the quotes.
		public static string Escape(string aText)
		{
			var sb = new StringBuilder();
			Boomlagoon.JSON.JSONValue.WriteString(sb, aText);
			return sb.ToString(1, sb.Length - 2);
		}

		// Objects become JSONClass, arrays JSONArray, everything else JSONData. Bad text throws.
		public static JSONNode Parse(string aJSON)
		{
			using (var doc = JsonDocument.Parse(aJSON))
				return FromElement(doc.RootElement);
		}

		static JSONNode FromElement(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var obj = Create("JSONClass");
					foreach (var p in e.EnumerateObject())
						obj.Add(p.Name, FromElement(p.Value));
					return obj;
				case JsonValueKind.Array:
					var arr = Create("JSONArray");
					foreach (var item in e.EnumerateArray())
						arr.Add(FromElement(item));
					return arr;
				case JsonValueKind.String:
					return new JSONData(e.GetString());
				default:
					return new JSONData(e.GetRawText(), true);
			}
		}

		// JSONClass and JSONArray live in the game's assembly, which this one cannot reference.
		internal static JSONNode Create(string name)
		{
			string fullName = "com.adjust.sdk." + name;
			var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fullName, false)).FirstOrDefault(t => t != null)
				?? Type.GetType(fullName + ", Game", true);
			return (JSONNode)Activator.CreateInstance(type);
		}
	}
}

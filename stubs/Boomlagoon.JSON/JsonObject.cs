// Stands in for Boomlagoon.JSON's JsonObject (the project's variant): string keys to JSONValues,
// kept in insertion order. A missing (or null) key reads as "", 0, NaN, false or null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Boomlagoon.JSON
{
	public class JsonObject : IEnumerable<KeyValuePair<string, JSONValue>>
	{
		readonly Dictionary<string, JSONValue> values = new Dictionary<string, JSONValue>();

		public static JsonObject Parse(string text)
		{
			var value = JSONParser.Parse(text);
			return value == null ? null : value.Obj;
		}

		// Reads an object written with a "_t" type tag back through that type's static
		// DeserializeJson(JsonObject).
		public static object Deserialize(string text)
		{
			var obj = Parse(text);
			if (obj == null)
				return null;
			string typeName = obj.GetString("_t");
			var type = AppDomain.CurrentDomain.GetAssemblies()
				.Select(a => a.GetType(typeName, false)).FirstOrDefault(t => t != null);
			var method = type == null ? null : type.GetMethod("DeserializeJson", new[] { typeof(JsonObject) });
			return method == null ? null : method.Invoke(null, new object[] { obj });
		}

		public void Add(string key, JSONValue value)
		{
			values[key] = value ?? new JSONValue((JsonObject)null);
		}

		public bool ContainsKey(string key)
		{
			return values.ContainsKey(key);
		}

		public IEnumerable<string> GetKeys()
		{
			return values.Keys.ToList();
		}

		public JSONValue GetValue(string key)
		{
			JSONValue value;
			return values.TryGetValue(key, out value) ? value : null;
		}

		JSONValue Get(string key)
		{
			var value = GetValue(key);
			return value == null || value.Type == JSONValueType.Null ? null : value;
		}

		public string GetString(string key)
		{
			var value = Get(key);
			if (value == null)
				return string.Empty;
			return value.Type == JSONValueType.String ? value.Str : value.ToString();
		}

		public double GetNumber(string key)
		{
			var value = Get(key);
			return value == null ? double.NaN : value.Number;
		}

		public long GetLong(string key)
		{
			var value = Get(key);
			return value == null ? 0 : value.Long;
		}

		public bool GetBoolean(string key)
		{
			var value = Get(key);
			return value != null && value.Boolean;
		}

		public JsonObject GetObject(string key)
		{
			var value = Get(key);
			return value == null ? null : value.Obj;
		}

		public JSONArray GetArray(string key)
		{
			var value = Get(key);
			return value == null ? null : value.Array;
		}

		public IEnumerator<KeyValuePair<string, JSONValue>> GetEnumerator()
		{
			return values.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public override string ToString()
		{
			var sb = new StringBuilder();
			Write(sb);
			return sb.ToString();
		}

		internal void Write(StringBuilder sb)
		{
			sb.Append('{');
			bool first = true;
			foreach (var pair in values)
			{
				if (!first)
					sb.Append(',');
				first = false;
				JSONValue.WriteString(sb, pair.Key);
				sb.Append(':');
				pair.Value.Write(sb);
			}
			sb.Append('}');
		}
	}
}

// Stands in for Boomlagoon.JSON's JSONArray: an ordered list of JSONValues.
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Boomlagoon.JSON
{
	public class JSONArray : IEnumerable<JSONValue>
	{
		readonly List<JSONValue> values = new List<JSONValue>();

		public static JSONArray Parse(string text)
		{
			var value = JSONParser.Parse(text);
			return value == null ? null : value.Array;
		}

		public void Add(JSONValue value)
		{
			values.Add(value ?? new JSONValue((JsonObject)null));
		}

		public int Length
		{
			get { return values.Count; }
		}

		public IEnumerator<JSONValue> GetEnumerator()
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
			sb.Append('[');
			for (int i = 0; i < values.Count; i++)
			{
				if (i > 0)
					sb.Append(',');
				values[i].Write(sb);
			}
			sb.Append(']');
		}
	}
}

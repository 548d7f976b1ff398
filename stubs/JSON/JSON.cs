// Stands in for the global JSON helper class (JsonDecode / JsonEncode): objects are Hashtables,
// arrays ArrayLists; whole numbers come back as int (long when larger), other numbers as double.
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using System.Text.Json;

public static class JSON
{
	// Gives null when the text is not JSON.
	public static object JsonDecode(string json)
	{
		if (string.IsNullOrEmpty(json))
			return null;
		try
		{
			using (var doc = JsonDocument.Parse(json))
				return Convert(doc.RootElement);
		}
		catch (JsonException)
		{
			return null;
		}
	}

	static object Convert(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				var table = new Hashtable();
				foreach (var p in e.EnumerateObject())
					table[p.Name] = Convert(p.Value);
				return table;
			case JsonValueKind.Array:
				var list = new ArrayList();
				foreach (var item in e.EnumerateArray())
					list.Add(Convert(item));
				return list;
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number:
				int i;
				long l;
				if (e.TryGetInt32(out i))
					return i;
				if (e.TryGetInt64(out l))
					return l;
				return e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
		}
	}

	public static string JsonEncode(object json)
	{
		var sb = new StringBuilder();
		Encode(sb, json);
		return sb.ToString();
	}

	static void Encode(StringBuilder sb, object value)
	{
		if (value == null)
			sb.Append("null");
		else if (value is bool)
			sb.Append((bool)value ? "true" : "false");
		else if (value is IDictionary)
		{
			sb.Append('{');
			bool first = true;
			foreach (DictionaryEntry entry in (IDictionary)value)
			{
				if (!first)
					sb.Append(',');
				first = false;
				EncodeString(sb, entry.Key.ToString());
				sb.Append(':');
				Encode(sb, entry.Value);
			}
			sb.Append('}');
		}
		else if (value is IList)
		{
			sb.Append('[');
			bool first = true;
			foreach (var item in (IList)value)
			{
				if (!first)
					sb.Append(',');
				first = false;
				Encode(sb, item);
			}
			sb.Append(']');
		}
		else if (value is double || value is float || value is decimal)
		{
			double d = System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
			sb.Append(double.IsNaN(d) || double.IsInfinity(d) ? "null" : d.ToString("R", CultureInfo.InvariantCulture));
		}
		else if (value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint || value is long || value is ulong)
			sb.Append(((IConvertible)value).ToString(CultureInfo.InvariantCulture));
		else
			EncodeString(sb, value.ToString());
	}

	static void EncodeString(StringBuilder sb, string s)
	{
		sb.Append(JsonSerializer.Serialize(s));
	}
}

// Stands in for Boomlagoon.JSON's parser: reads JSON text (through System.Text.Json) into
// JsonObject / JSONArray / JSONValue. Bad input gives null.
using System.Globalization;
using System.Text.Json;

namespace Boomlagoon.JSON
{
	static class JSONParser
	{
		public static JSONValue Parse(string text)
		{
			if (string.IsNullOrEmpty(text))
				return null;
			try
			{
				using (var doc = JsonDocument.Parse(text))
					return Convert(doc.RootElement);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static JSONValue Convert(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var obj = new JsonObject();
					foreach (var p in e.EnumerateObject())
						obj.Add(p.Name, Convert(p.Value));
					return new JSONValue(obj);
				case JsonValueKind.Array:
					var arr = new JSONArray();
					foreach (var item in e.EnumerateArray())
						arr.Add(Convert(item));
					return new JSONValue(arr);
				case JsonValueKind.String:
					return new JSONValue(e.GetString());
				case JsonValueKind.Number:
					string raw = e.GetRawText();
					if (raw.IndexOfAny(new[] { '.', 'e', 'E' }) < 0)
					{
						if (long.TryParse(raw, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out long l))
							return new JSONValue(l);
						if (ulong.TryParse(raw, NumberStyles.None, CultureInfo.InvariantCulture, out ulong u))
							return new JSONValue(u);
					}
					return new JSONValue(double.Parse(raw, NumberStyles.Float, CultureInfo.InvariantCulture));
				case JsonValueKind.True:
					return new JSONValue(true);
				case JsonValueKind.False:
					return new JSONValue(false);
				default:
					return new JSONValue((JsonObject)null);
			}
		}
	}
}

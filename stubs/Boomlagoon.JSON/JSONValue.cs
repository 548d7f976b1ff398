// Stands in for Boomlagoon.JSON (the project's variant): one JSON value of any kind. Integer
// numbers are kept exactly as Long (or Ulong when above long.MaxValue), other numbers as Number.
using System.Globalization;
using System.Text;

namespace Boomlagoon.JSON
{
	public class JSONValue
	{
		public JSONValueType Type { get; private set; }
		public string Str { get; private set; }
		public bool Boolean { get; private set; }
		public JsonObject Obj { get; private set; }
		public JSONArray Array { get; private set; }

		double number;
		long lng;
		ulong ulng;

		public JSONValue(string str)
		{
			Type = str == null ? JSONValueType.Null : JSONValueType.String;
			Str = str;
		}

		public JSONValue(double number)
		{
			Type = JSONValueType.Number;
			this.number = number;
		}

		public JSONValue(long number)
		{
			Type = JSONValueType.Long;
			lng = number;
		}

		internal JSONValue(ulong number)
		{
			Type = JSONValueType.Ulong;
			ulng = number;
		}

		public JSONValue(bool boolean)
		{
			Type = JSONValueType.Boolean;
			Boolean = boolean;
		}

		public JSONValue(JsonObject obj)
		{
			Type = obj == null ? JSONValueType.Null : JSONValueType.Object;
			Obj = obj;
		}

		public JSONValue(JSONArray array)
		{
			Type = array == null ? JSONValueType.Null : JSONValueType.Array;
			Array = array;
		}

		public double Number
		{
			get { return Type == JSONValueType.Long ? lng : Type == JSONValueType.Ulong ? ulng : number; }
		}

		public long Long
		{
			get { return Type == JSONValueType.Long ? lng : Type == JSONValueType.Ulong ? (long)ulng : (long)number; }
		}

		public static implicit operator JSONValue(string str) { return new JSONValue(str); }
		public static implicit operator JSONValue(double number) { return new JSONValue(number); }
		public static implicit operator JSONValue(long number) { return new JSONValue(number); }
		public static implicit operator JSONValue(int number) { return new JSONValue((long)number); }
		public static implicit operator JSONValue(bool boolean) { return new JSONValue(boolean); }
		public static implicit operator JSONValue(JsonObject obj) { return new JSONValue(obj); }
		public static implicit operator JSONValue(JSONArray array) { return new JSONValue(array); }

		public override string ToString()
		{
			var sb = new StringBuilder();
			Write(sb);
			return sb.ToString();
		}

		internal void Write(StringBuilder sb)
		{
			switch (Type)
			{
				case JSONValueType.String: WriteString(sb, Str); break;
				case JSONValueType.Number:
					// JSON has no NaN or infinity: they are written as null, which reads back as NaN.
					if (double.IsNaN(number) || double.IsInfinity(number))
						sb.Append("null");
					else
						sb.Append(number.ToString("R", CultureInfo.InvariantCulture));
					break;
				case JSONValueType.Long: sb.Append(lng.ToString(CultureInfo.InvariantCulture)); break;
				case JSONValueType.Ulong: sb.Append(ulng.ToString(CultureInfo.InvariantCulture)); break;
				case JSONValueType.Boolean: sb.Append(Boolean ? "true" : "false"); break;
				case JSONValueType.Object: Obj.Write(sb); break;
				case JSONValueType.Array: Array.Write(sb); break;
				default: sb.Append("null"); break;
			}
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
	}
}

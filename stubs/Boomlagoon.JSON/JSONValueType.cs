// Stands in for Boomlagoon.JSON (the project's variant): the kind of a JSONValue.
namespace Boomlagoon.JSON
{
	public enum JSONValueType
	{
		String,
		Number,
		Long,
		Ulong,
		Object,
		Array,
		Boolean,
		Null
	}
}

// Stands in for SimpleJSON's binary tags in the Adjust SDK: the first byte that Serialize writes
// (JSONClass.cs writes 1 for an array and 2 for an object).
namespace com.adjust.sdk
{
	public enum JSONBinaryTag
	{
		Array = 1,
		Class = 2,
		Value = 3
	}
}

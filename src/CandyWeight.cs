/*
 * Converts one colour's weight for a changeling's colour pick to and from JSON.
 */
using Boomlagoon.JSON;

/// <summary>
/// Relative chance of one colour when a changeling picks its next colour.
/// </summary>
[System.Serializable]
public class CandyWeight
{
	public ColorKind Color;
	public int Weight;

	public static CandyWeight DeserializeJson(JsonObject source)
	{
		if (source == null) { return null; }
		var result = new CandyWeight();
		// A missing or unknown colour name falls back to ColorKind.None.
		result.Color = CandyHelper.ReadEnum(source, "Color", ColorKind.None);
		result.Weight = (int)source.GetLong("Weight");
		return result;
	}

	public string Serialize()
	{
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson()
	{
		var result = new JsonObject();
		result.Add("Color", Utils.EncodeNonAsciiCharacters(Color.ToString()));
		// A weight of 0 is not written; Color always is, by name.
		if (Weight != 0) { result.Add("Weight", (long) Weight); }
		return result;
	}
}

/*
 * Reads and writes a free level booster as JSON, made of a spell kind and a count.
 */
using Boomlagoon.JSON;

/// <summary>
/// A booster a level hands out for free when it starts.
/// </summary>
[System.Serializable]
public class BoosterCount
{
	public SpellKind spellKind;
	public int count;

	public static BoosterCount DeserializeJson(JsonObject source)
	{
		if (source == null) { return null; }
		var result = new BoosterCount();
		// A missing or unknown spell name falls back to SpellKind.None.
		result.spellKind = CandyHelper.ReadEnum(source, "spellKind", SpellKind.None);
		result.count = (int)source.GetLong("count");
		return result;
	}

	public string Serialize()
	{
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson()
	{
		var result = new JsonObject();
		result.Add("spellKind", Utils.EncodeNonAsciiCharacters(spellKind.ToString()));
		// A count of 0 is left out, while spellKind is always written by name.
		if (count != 0) { result.Add("count", (long) count); }
		return result;
	}
}

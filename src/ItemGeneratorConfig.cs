/*
 * Converts one item generator entry to and from JSON: the column it feeds, the item kind and
 * colour, and the chance of that item. DeserializeJson returns null for a null source, and
 * Serialize gives the JSON text that SerializeJson builds.
 */
using Boomlagoon.JSON;

/// <summary>
/// Chance that a new item dropping into a column is of the given kind and colour.
/// </summary>
[System.Serializable]
public class ItemGeneratorConfig
{
	public int column;
	public ItemKind ItemKind;
	public ColorKind Color;
	public int chance;

	public static ItemGeneratorConfig DeserializeJson(JsonObject source)
	{
		if (source == null) { return null; }
		var result = new ItemGeneratorConfig();
		result.column = (int)source.GetLong("column");
		result.ItemKind = CandyHelper.ReadEnum(source, "ItemKind", ItemKind.None);
		result.Color = CandyHelper.ReadEnum(source, "Color", ColorKind.None);
		result.chance = (int)source.GetLong("chance");
		return result;
	}

	public string Serialize()
	{
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson()
	{
		var result = new JsonObject();
		// A column of 0 and a chance of 0 are left out, so an entry for column 0 has no column key
		// at all.
		if (column != 0) { result.Add("column", (long) column); }
		result.Add("ItemKind", Utils.EncodeNonAsciiCharacters(ItemKind.ToString()));
		result.Add("Color", Utils.EncodeNonAsciiCharacters(Color.ToString()));
		if (chance != 0) { result.Add("chance", (long) chance); }
		return result;
	}
}

using Boomlagoon.JSON;

/// <summary>
/// The item a cell is forced to hold when the level is played as a test.
/// </summary>
[System.Serializable]
public class TestCell
{
	public ItemKind item;
	public ColorKind color;

	public static TestCell DeserializeJson(JsonObject source)
	{
		if (source == null) { return null; }
		var result = new TestCell();
		result.item = CandyHelper.ReadEnum(source, "item", ItemKind.None);
		result.color = CandyHelper.ReadEnum(source, "color", ColorKind.None);
		return result;
	}

	public JsonObject SerializeJson()
	{
		var result = new JsonObject();
		result.Add("item", Utils.EncodeNonAsciiCharacters(item.ToString()));
		result.Add("color", Utils.EncodeNonAsciiCharacters(color.ToString()));
		return result;
	}
}

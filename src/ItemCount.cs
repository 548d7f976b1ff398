using Boomlagoon.JSON;

/// <summary>
/// A number of items of one kind and colour: a level target or a goal panel's count.
/// </summary>
[System.Serializable]
public class ItemCount
{
	public ItemKind ItemKind;
	public ColorKind Color;
	public int Count;

	public static ItemCount DeserializeJson(JsonObject source)
	{
		if (source == null) { return null; }
		var result = new ItemCount();
		result.ItemKind = CandyHelper.ReadEnum(source, "ItemKind", ItemKind.None);
		result.Color = CandyHelper.ReadEnum(source, "Color", ColorKind.None);
		result.Count = (int)source.GetLong("Count");
		return result;
	}

	public string Serialize()
	{
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson()
	{
		var result = new JsonObject();
		result.Add("ItemKind", Utils.EncodeNonAsciiCharacters(ItemKind.ToString()));
		result.Add("Color", Utils.EncodeNonAsciiCharacters(Color.ToString()));
		if (Count != 0) { result.Add("Count", (long) Count); }
		return result;
	}
}

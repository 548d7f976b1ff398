using Boomlagoon.JSON;

/// <summary>
/// One board cell of a level: whether it exists, its cell kind, the item it starts with, and the
/// cage, collector and changeling flags.
/// </summary>
[System.Serializable]
public class CellConfig
{
	public bool isAvalable = true;
	public CellKind cellKind = CellKind.Normal;
	public ItemKind startItem = ItemKind.Normal;
	public ColorKind startColor = ColorKind.None;
	public bool cage;
	public bool collector;
	public bool changeling;

	public static CellConfig DeserializeJson(JsonObject source)
	{
		if (source == null) { return null; }
		var result = new CellConfig();
		result.isAvalable = source.GetBoolean("isAvalable");
		result.cellKind = CandyHelper.ReadEnum(source, "cellKind", CellKind.Normal);
		result.startItem = CandyHelper.ReadEnum(source, "startItem", ItemKind.Normal);
		result.startColor = CandyHelper.ReadEnum(source, "startColor", ColorKind.None);
		result.cage = source.GetBoolean("cage");
		result.collector = source.GetBoolean("collector");
		result.changeling = source.GetBoolean("changeling");
		return result;
	}

	public string Serialize()
	{
		return SerializeJson().ToString();
	}

	/// <summary>
	/// Flags are written only when true; the three enums always by name.
	/// </summary>
	public JsonObject SerializeJson()
	{
		var result = new JsonObject();
		if (isAvalable) { result.Add("isAvalable", isAvalable); }
		result.Add("cellKind", Utils.EncodeNonAsciiCharacters(cellKind.ToString()));
		result.Add("startItem", Utils.EncodeNonAsciiCharacters(startItem.ToString()));
		result.Add("startColor", Utils.EncodeNonAsciiCharacters(startColor.ToString()));
		if (cage) { result.Add("cage", cage); }
		if (collector) { result.Add("collector", collector); }
		if (changeling) { result.Add("changeling", changeling); }
		return result;
	}
}

/*
 * Stores a board cell's column and row and converts them to and from JSON.
 */
using Boomlagoon.JSON;

/// <summary>
/// A board cell that an item has to pass.
/// </summary>
[System.Serializable]
public class Checkpoint
{
	public int column;
	public int row;

	public static Checkpoint DeserializeJson(JsonObject source)
	{
		if (source == null) { return null; }
		var result = new Checkpoint();
		result.column = (int)source.GetLong("column");
		result.row = (int)source.GetLong("row");
		return result;
	}

	public string Serialize()
	{
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson()
	{
		var result = new JsonObject();
		// Zero coordinates are left out, so the cell at column 0, row 0 serializes as an empty
		// object.
		if (column != 0) { result.Add("column", (long) column); }
		if (row != 0) { result.Add("row", (long) row); }
		return result;
	}
}

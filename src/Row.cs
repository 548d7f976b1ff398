using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// One stored board row of a LevelConfig.
/// </summary>
[System.Serializable]
public class Row
{
	public List<CellConfig> cells = new List<CellConfig>();

	public Row()
	{
	}

	/// <summary>
	/// A row of count default cells; index is the row's place on the board.
	/// </summary>
	public Row(int index, int count)
	{
		for (int i = 0; i < count; i++)
		{
			cells.Add(new CellConfig());
		}
	}

	public static Row DeserializeJson(JsonObject source)
	{
		if (source == null) { return null; }
		var result = new Row();
		var cellsJsonElements = source.GetArray("cells");
		if (cellsJsonElements != null)
		{
			foreach (var cell in cellsJsonElements)
			{
				result.cells.Add(CellConfig.DeserializeJson(cell.Obj));
			}
		}
		return result;
	}

	public JsonObject SerializeJson()
	{
		var result = new JsonObject();
		var cellsJsonElements = new JSONArray();
		foreach (var cell in cells)
		{
			if (cell != null)
			{
				cellsJsonElements.Add(cell.SerializeJson());
			}
			else
			{
				cellsJsonElements.Add(new JSONValue((JsonObject) null));
			}
		}
		result.Add("cells", cellsJsonElements);
		return result;
	}
}

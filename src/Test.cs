/*
 * Reads and writes the test grid as a "rows" array, with each row handing its cells to TestRow.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// Grid of TestCell parallel to a level's rows.
/// </summary>
[System.Serializable]
public class Test
{
	public List<TestRow> rows = new List<TestRow>();

	public static Test DeserializeJson(JsonObject source)
	{
		if (source == null) { return null; }
		var result = new Test();
		// A missing "rows" array leaves the grid empty.
		var rowsJsonElements = source.GetArray("rows");
		if (rowsJsonElements != null)
		{
			foreach (var row in rowsJsonElements)
			{
				result.rows.Add(TestRow.DeserializeJson(row.Obj));
			}
		}
		return result;
	}

	public JsonObject SerializeJson()
	{
		var result = new JsonObject();
		var rowsJsonElements = new JSONArray();
		foreach (var row in rows)
		{
			rowsJsonElements.Add(row.SerializeJson());
		}
		// rows is always written, as an empty array when there are none.
		result.Add("rows", rowsJsonElements);
		return result;
	}
}

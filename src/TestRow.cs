/*
 * Holds a row's TestCell list and reads and writes it as a "cells" array, with each cell handled
 * by TestCell.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// One row of the test grid, shaped like the board row with the same index.
/// </summary>
[System.Serializable]
public class TestRow
{
	public List<TestCell> cells = new List<TestCell>();

	public TestRow()
	{
	}

	/// <summary>
	/// Fills the row with count new cells; a count of 0 or less gives an empty row.
	/// </summary>
	public TestRow(int index, int count)
	{
		for (int i = 0; i < count; i++)
		{
			cells.Add(new TestCell());
		}
	}

	public static TestRow DeserializeJson(JsonObject source)
	{
		if (source == null) { return null; }
		var result = new TestRow();
		// A missing "cells" array leaves the row empty.
		var cellsJsonElements = source.GetArray("cells");
		if (cellsJsonElements != null)
		{
			foreach (var cell in cellsJsonElements)
			{
				result.cells.Add(TestCell.DeserializeJson(cell.Obj));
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
			cellsJsonElements.Add(cell.SerializeJson());
		}
		result.Add("cells", cellsJsonElements);
		return result;
	}
}

using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// One row of a tutorial step's mask: true marks a cell the step highlights. Stored as a string of
/// '0' and '1', one character a cell.
/// </summary>
[System.Serializable]
public class TutorialRow
{
	public List<bool> cells = new List<bool>();

	public TutorialRow()
	{
	}

	public TutorialRow(int index, int count)
	{
		for (int i = 0; i < count; i++)
		{
			cells.Add(false);
		}
	}

	public static TutorialRow DeserializeJson(JsonObject source)
	{
		if (source == null) { return null; }
		var result = new TutorialRow();
		var mask = source.GetString("cells");
		if (mask != null)
		{
			foreach (var cell in mask)
			{
				result.cells.Add(cell == '1');
			}
		}
		return result;
	}

	public JsonObject SerializeJson()
	{
		var result = new JsonObject();
		var mask = new char[cells.Count];
		for (int i = 0; i < mask.Length; i++)
		{
			mask[i] = cells[i] ? '1' : '0';
		}
		result.Add("cells", new string(mask));
		return result;
	}
}

using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// One step of a level tutorial: its text key, the highlighted cells and, for a booster step,
/// the booster the player has to use to finish it.
/// </summary>
[System.Serializable]
public class TutorialStep
{
	public string text;
	public SpellKind booster;
	public List<TutorialRow> rows = new List<TutorialRow>();

	public static TutorialStep DeserializeJson(JsonObject source)
	{
		if (source == null) { return null; }
		var result = new TutorialStep();
		result.text = source.GetString("text");
		result.booster = CandyHelper.ReadEnum(source, "booster", SpellKind.None);
		var rowsJsonElements = source.GetArray("rows");
		if (rowsJsonElements != null)
		{
			foreach (var row in rowsJsonElements)
			{
				result.rows.Add(TutorialRow.DeserializeJson(row.Obj));
			}
		}
		return result;
	}

	public string Serialize()
	{
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson()
	{
		var result = new JsonObject();
		if (text != null) { result.Add("text", text); }
		result.Add("booster", Utils.EncodeNonAsciiCharacters(booster.ToString()));
		var rowsJsonElements = new JSONArray();
		foreach (var row in rows)
		{
			rowsJsonElements.Add(row.SerializeJson());
		}
		result.Add("rows", rowsJsonElements);
		return result;
	}
}

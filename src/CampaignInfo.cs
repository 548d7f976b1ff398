using System;
using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// A player's results in one campaign as the server reports them: best score per level index and
/// the last level reached.
/// </summary>
public class CampaignInfo
{
	public Dictionary<int, int> levelScores = new Dictionary<int, int>();
	public int lastLevel;

	public static CampaignInfo DeserializeJson(JsonObject source)
	{
		if (source == null) { return null; }
		var result = new CampaignInfo();
		var scores = source.GetObject("levelScores");
		if (scores != null)
		{
			foreach (var pair in scores)
			{
				int levelIndex;
				Int32.TryParse(pair.Key.TrimStart(new char[]{'+'}), out levelIndex);
				result.levelScores[levelIndex] = (int)pair.Value.Long;
			}
		}
		result.lastLevel = (int)source.GetLong("lastLevel");
		return result;
	}

	public JsonObject SerializeJson()
	{
		var result = new JsonObject();
		if (levelScores != null)
		{
			var scores = new JsonObject();
			foreach (var pair in levelScores)
			{
				scores.Add(pair.Key.ToString(), (long) pair.Value);
			}
			result.Add("levelScores", scores);
		}
		if (lastLevel != 0) { result.Add("lastLevel", (long) lastLevel); }
		return result;
	}
}

/*
 * Reads and writes a player's per-campaign results as JSON, under a "levels" object whose keys are
 * Campaign enum names and whose values are each CampaignInfo's own JSON. Reading turns the keys
 * back into enum values, and writing uses the enum names.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// A player's results per campaign, keyed by campaign name in JSON.
/// </summary>
public class LevelsStatus
{
	public Dictionary<Campaign, CampaignInfo> levels = new Dictionary<Campaign, CampaignInfo>();

	public static LevelsStatus DeserializeJson(JsonObject source)
	{
		if (source == null) { return null; }
		var result = new LevelsStatus();
		var levels = source.GetObject("levels");
		if (levels != null)
		{
			foreach (var pair in levels)
			{
				// Any key that does not parse becomes Campaign.None, so several such keys
				// overwrite one another and the last one wins.
				var campaign = CandyHelper.ParseEnum(pair.Key, Campaign.None);
				result.levels[campaign] = CampaignInfo.DeserializeJson(pair.Value.Obj);
			}
		}
		return result;
	}

	public JsonObject SerializeJson()
	{
		var result = new JsonObject();
		if (levels != null)
		{
			var levelsJson = new JsonObject();
			foreach (var pair in levels)
			{
				// Null entries are not written, so a later read will not bring them back.
				if (pair.Value != null)
				{
					levelsJson.Add(pair.Key.ToString(), pair.Value.SerializeJson());
				}
			}
			result.Add("levels", levelsJson);
		}
		return result;
	}
}

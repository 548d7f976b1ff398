using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// Reports a won level at "game/levelWin": campaign (by name) and level index, the level config's
/// version and patch version, score, stars, moves or seconds used (-1 where the level has no
/// such limit) and the boosters used by name. The server keeps the best score per level.
/// </summary>
public class ReportLevelWinRequest : AbstractRequest
{
	public string campaign;
	public int level;
	public int version;
	public int patchVersion;
	public int scores;
	public int stars;
	public int inMoves;
	public int inTime;
	public Dictionary<string, int> usedBoosters;

	public ReportLevelWinRequest() { }

	public ReportLevelWinRequest(Campaign campaign, int level, int version, int patchVersion, int scores, int stars, int inMoves, int inTime, Dictionary<SpellKind, int> usedBoosters)
	{
		this.campaign = campaign.ToString();
		this.level = level;
		this.version = version;
		this.patchVersion = patchVersion;
		this.scores = scores;
		this.stars = stars;
		this.inMoves = inMoves;
		this.inTime = inTime;
		this.usedBoosters = new Dictionary<string, int>();
		if (usedBoosters != null)
		{
			foreach (var pair in usedBoosters)
				this.usedBoosters[pair.Key.ToString()] = pair.Value;
		}
	}

	public override string Serialize()
	{
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson()
	{
		JsonObject result = new JsonObject();
		result.Add("_t", "ReportLevelWinRequest");
		if (campaign != null)
			result.Add("campaign", campaign);
		result.Add("level", (long)level);
		result.Add("version", (long)version);
		result.Add("patchVersion", (long)patchVersion);
		result.Add("scores", (long)scores);
		result.Add("stars", (long)stars);
		result.Add("inMoves", (long)inMoves);
		result.Add("inTime", (long)inTime);
		if (usedBoosters != null)
		{
			JsonObject boosters = new JsonObject();
			foreach (var pair in usedBoosters)
				boosters.Add(pair.Key, (long)pair.Value);
			result.Add("usedBoosters", boosters);
		}
		return result;
	}

	public override string url { get { return "game/levelWin"; } }
}

using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// One batch of statistics from one player, as every reporter receives it. The list is copied, so
/// the collector can clear its queue after the reporters are done.
/// </summary>
public class GameUpdate : RequestDecoder<GameUpdate>
{
	public List<GameStat> stats;
	public string clientId;

	public GameUpdate(List<GameStat> stats, string clientId)
	{
		this.stats = new List<GameStat>(stats);
		this.clientId = clientId;
	}

	/// <summary>
	/// {"_t":"GameUpdate","clientId":...,"game":...,"version":...,"stats":[...]}
	/// </summary>
	public override string Serialize()
	{
		var array = new JSONArray();
		foreach (var stat in stats)
		{
			array.Add(stat.SerializeJson());
		}
		var o = new JsonObject();
		o.Add("_t", "GameUpdate");
		o.Add("clientId", clientId ?? string.Empty);
		o.Add("game", The.config.bundleID);
		o.Add("version", The.config.Version);
		o.Add("stats", array);
		return o.ToString();
	}
}

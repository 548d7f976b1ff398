/*
 * Reads and writes a house-ad game's package name, reward and received flag as JSON, and formats
 * them as text; a null source gives null.
 */
using Boomlagoon.JSON;

/// <summary>
/// A game advertised by a house ad, and the rubies its installation gives.
/// </summary>
public class HouseAppInfo
{
	public string packageName;
	public int reward;
	public bool rewardReceived;

	public static HouseAppInfo DeserializeJson(JsonObject source)
	{
		if (source == null)
		{
			return null;
		}
		return new HouseAppInfo
		{
			packageName = source.GetString("packageName"),
			reward = (int)source.GetLong("reward"),
			rewardReceived = source.GetBoolean("rewardReceived")
		};
	}

	public JsonObject SerializeJson()
	{
		var o = new JsonObject();
		// A null name is stored as an empty string, so a round trip gives back empty rather than
		// null.
		o.Add("packageName", packageName ?? string.Empty);
		o.Add("reward", reward);
		o.Add("rewardReceived", rewardReceived);
		return o;
	}

	public override string ToString()
	{
		return string.Format("{0} reward {1}{2}", packageName, reward, rewardReceived ? " (received)" : string.Empty);
	}
}

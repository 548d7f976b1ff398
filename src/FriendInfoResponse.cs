using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// What the server knows of a player: name, online state, lives, rating and the best score of each
/// level per campaign.
/// </summary>
public class FriendInfoResponse
{
	public string name;
	public string lastName;
	public bool online;
	public int livesAmount;
	public int rating;
	public LevelsStatus campaigns;

	public FriendInfoResponse() { }

	/// <summary>
	/// Records a level score, creating the campaign entry when missing.
	/// </summary>
	public void AddScore(Campaign campaign, int level, int score)
	{
		if (campaigns == null)
			campaigns = new LevelsStatus();
		if (campaigns.levels == null)
			campaigns.levels = new Dictionary<Campaign, CampaignInfo>();
		CampaignInfo info;
		if (!campaigns.levels.TryGetValue(campaign, out info) || info == null)
		{
			info = new CampaignInfo();
			campaigns.levels[campaign] = info;
		}
		info.levelScores[level] = score;
	}

	public static FriendInfoResponse Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static FriendInfoResponse DeserializeJson(JsonObject source)
	{
		if (source == null)
			return null;
		FriendInfoResponse result = new FriendInfoResponse();
		result.name = source.GetString("name");
		result.lastName = source.GetString("lastName");
		result.online = source.GetBoolean("online");
		result.livesAmount = (int)source.GetLong("livesAmount");
		result.rating = (int)source.GetLong("rating");
		result.campaigns = LevelsStatus.DeserializeJson(source.GetObject("campaigns"));
		return result;
	}

	public override string ToString()
	{
		return string.Format("FriendInfoResponse: Name: {0} {1}, Online: {2}, Lives: {3}, Rating: {4}", name, lastName, online, livesAmount, rating);
	}
}

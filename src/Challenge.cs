using Boomlagoon.JSON;

/// <summary>
/// A challenge taken from a ChallengeEvent: win the target level of the campaign while the event
/// runs to get the reward. Times are Unix milliseconds.
/// </summary>
public class Challenge
{
	public long id;
	public Campaign campaign;
	public int targetLevel;
	public Reward reward;
	public long startFrom;
	public long startTo;
	public bool valid = true;

	public Challenge()
	{
	}

	/// <summary>
	/// The challenge ends with the event, or durationHours after it is taken when that is sooner.
	/// </summary>
	public Challenge(Campaign campaign, int levelIndex, ChallengeEvent challengeEvent)
	{
		id = challengeEvent.id;
		this.campaign = campaign;
		targetLevel = levelIndex;
		reward = new Reward(challengeEvent.rewardType, challengeEvent.rewardAmount);
		startFrom = challengeEvent.startFrom;
		startTo = challengeEvent.startTo;
		if (challengeEvent.durationHours > 0)
		{
			var end = Utils.UnixTimeMillis() + challengeEvent.durationHours * 3600000L;
			if (startTo == 0 || end < startTo)
			{
				startTo = end;
			}
		}
	}

	public bool IsExpired()
	{
		return startTo < Utils.UnixTimeMillis();
	}

	public bool NotStarted()
	{
		return startFrom > Utils.UnixTimeMillis();
	}

	public static Challenge DeserializeJson(JsonObject source)
	{
		if (source == null) { return null; }
		var result = new Challenge();
		result.id = source.GetLong("id");
		result.campaign = CandyHelper.ReadEnum(source, "campaign", Campaign.None);
		result.targetLevel = (int)source.GetLong("targetLevel");
		var rewardJson = source.GetObject("reward");
		if (rewardJson != null)
		{
			result.reward = Reward.DeserializeJson(rewardJson);
		}
		result.startFrom = source.GetLong("startFrom");
		result.startTo = source.GetLong("startTo");
		result.valid = source.GetBoolean("valid");
		return result;
	}

	public JsonObject SerializeJson()
	{
		var result = new JsonObject();
		result.Add("_t", "Challenge");
		if (id != 0) { result.Add("id", id); }
		result.Add("campaign", Utils.EncodeNonAsciiCharacters(campaign.ToString()));
		if (targetLevel != 0) { result.Add("targetLevel", (long) targetLevel); }
		if (reward != null) { result.Add("reward", reward.SerializeJson()); }
		if (startFrom != 0) { result.Add("startFrom", startFrom); }
		if (startTo != 0) { result.Add("startTo", startTo); }
		if (valid) { result.Add("valid", valid); }
		return result;
	}
}

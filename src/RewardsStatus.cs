/*
 * Records whether a bonus reward was received, and converts that state to and from a JSON object
 * tagged with the type name.
 */
using Boomlagoon.JSON;

/// <summary>
/// Whether a bonus reward of one kind was already received.
/// </summary>
public class RewardsStatus
{
	public RewardsState state;

	/// <summary>
	/// A new None status; ProgressAbstract.GetRewardStatus returns it for missing or null entries
	/// without storing it.
	/// </summary>
	public static RewardsStatus GetEmpty()
	{
		return new RewardsStatus { state = RewardsState.None };
	}

	public bool IsReceived()
	{
		return state == RewardsState.Received;
	}

	public static RewardsStatus DeserializeJson(JsonObject source)
	{
		if (source == null) { return null; }
		return new RewardsStatus { state = CandyHelper.ReadEnum(source, "state", RewardsState.None) };
	}

	public JsonObject SerializeJson()
	{
		var result = new JsonObject();
		result.Add("_t", "RewardsStatus");
		result.Add("state", Utils.EncodeNonAsciiCharacters(state.ToString()));
		return result;
	}
}

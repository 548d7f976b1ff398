using Boomlagoon.JSON;

/// <summary>
/// Asks "player/info" for the signed-in player's own profile (PlayerInfoResponse).
/// </summary>
public class PlayerInfoRequest : AbstractRequest
{
	public override string url { get { return "player/info"; } }

	public override string Serialize()
	{
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson()
	{
		return new JsonObject() { { "_t", "PlayerInfoRequest" }, };
	}

	/// <summary>
	/// Null while signed out.
	/// </summary>
	public static AbstractRequest GetPlayerInfoRequest()
	{
		return Server.WrapRequest(new PlayerInfoRequest());
	}
}

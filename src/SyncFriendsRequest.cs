using Boomlagoon.JSON;

/// <summary>
/// Hands the server the player's friends on the partner network at "friends/sync". It is sent with
/// Server.SendPostRequestArray, whose body is the JSON array of SyncFriend; the answer is the
/// friend list of those who play (GetFriendsResponse).
/// </summary>
public class SyncFriendsRequest : AbstractRequest
{
	public SyncFriendsRequest() { }

	public override string url { get { return "friends/sync"; } }

	public override string Serialize()
	{
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson()
	{
		return new JsonObject() { { "_t", "SyncFriendsRequest" }, };
	}

	/// <summary>
	/// Null while signed out. The friends themselves travel as the array items, so the argument
	/// adds nothing.
	/// </summary>
	public static AbstractRequest CreateSyncFriendsRequest(string data = null)
	{
		return Server.WrapRequest(new SyncFriendsRequest());
	}
}

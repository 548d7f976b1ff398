using Boomlagoon.JSON;

/// <summary>
/// Asks "friends/get" for the friend list the server keeps (the last synced one, with gift
/// timers); the answer is a GetFriendsResponse.
/// </summary>
public class GetFriendsRequest : AbstractRequest
{
	public GetFriendsRequest() { }

	public override string url { get { return "friends/get"; } }

	public override string Serialize()
	{
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson()
	{
		return new JsonObject() { { "_t", "GetFriendsRequest" }, };
	}
}

using Boomlagoon.JSON;

/// <summary>
/// Asks "wealth/get" for the balances the server holds; the answer is a JSON array of W.
/// </summary>
public class GetWealthRequest : AbstractRequest
{
	public override string url { get { return "wealth/get"; } }

	public override string Serialize()
	{
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson()
	{
		return new JsonObject() { { "_t", "GetWealthRequest" }, };
	}

	/// <summary>
	/// Null while signed out.
	/// </summary>
	public static AbstractRequest CreateWealthRequest()
	{
		return Server.WrapRequest(new GetWealthRequest());
	}
}

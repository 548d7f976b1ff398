/// <summary>
/// A request whose url places gameId directly into the "specialEvents/get" query string.
/// CreateRequest prefers the Server.WrapRequest result and builds a second, unwrapped request only
/// when wrapping returns null.
/// </summary>
public class SpecialEventRequest : AbstractRequest
{
    public string gameId;

    public SpecialEventRequest(string gameId)
    {
        this.gameId = gameId;

    }

    public override string url
    {
        get
        {
            return "specialEvents/get?gameId=" + gameId;
        }
    }

    public static AbstractRequest CreateRequest(string gameId)
    {
        AbstractRequest abstractRequest = Server.WrapRequest(new SpecialEventRequest(gameId));
        if (abstractRequest != null)
            return abstractRequest;

        return new SpecialEventRequest(gameId);
    }
}

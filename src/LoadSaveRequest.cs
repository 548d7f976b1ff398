/// <summary>
/// A request for the "save/load" endpoint with an empty JSON object as its body.
/// CreateLoadSaveRequest returns null when there is no current auth, and otherwise returns whatever
/// Server.WrapRequest makes of the request.
/// </summary>
public class LoadSaveRequest : AbstractRequest
{
    public LoadSaveRequest()
    {
    }

    public override string url
    {
        get
        {
            return "save/load";
        }
    }

    public override string Serialize()
    {
        return "{}";
    }

    public static AbstractRequest CreateLoadSaveRequest()
    {
        if (Auth.currentAuth == null)
            return null;
        LoadSaveRequest request = new LoadSaveRequest();
        return Server.WrapRequest(request);
    }
}

/// <summary>
/// Request for the gcm/unregister endpoint. CreateRequest returns null before login, otherwise it
/// wraps a new instance through Server.WrapRequest.
/// </summary>
public class UnregisterFCMRequest : AbstractRequest
{
    public override string url {
        get {
            return "gcm/unregister";
        }
    }

    public static AbstractRequest CreateRequest() {
        if (Auth.currentAuth == null) {
            return null;
        }       

        return Server.WrapRequest(new UnregisterFCMRequest());        
    }
}

/// <summary>
/// Empty-body request to save/info; CreateSaveInfoRequest returns null when no player is
/// authorized, otherwise the request passed through Server.WrapRequest.
/// </summary>
public class SaveInfoRequest : AbstractRequest {
    public override string url {
        get {
            return "save/info";
        }
    }

    public override string Serialize() {
        return "{}";
    }

    public static AbstractRequest CreateSaveInfoRequest() {
        if (Auth.currentAuth == null) {
            return null;
        }

        var request = new SaveInfoRequest();
        return Server.WrapRequest(request);
    }
}

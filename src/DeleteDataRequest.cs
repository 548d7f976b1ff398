/// <summary>
/// Request to the account/deleteAccount endpoint, created only through CreateRequest and passed
/// through Server.WrapRequest.
/// </summary>
internal class DeleteDataRequest : AbstractRequest {
    public override string url {
        get {
            return "account/deleteAccount";
        }
    }

    public static AbstractRequest CreateRequest() {
        var request = new DeleteDataRequest();
        return Server.WrapRequest(request);
    }
}

/// <summary>
/// Empty-body ping request; GetPingRequest casts the wrapped request back, giving null if wrapping
/// returns another type.
/// </summary>
public class PingRequest : AbstractRequest {
    public override string url {
        get {
            return "ping";
        }
    }

    public override string Serialize() {
        return "{}";
    }

    public static PingRequest GetPingRequest() {
        return Server.WrapRequest(new PingRequest()) as PingRequest;
    }
}

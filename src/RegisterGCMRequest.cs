/*
 * Registers this device's push-messaging client id with the server at "gcm/registerv3".
 * CreateRequest returns null when there is no current authentication; otherwise it builds the
 * request, tags it with the running platform and the messaging type, and wraps it via
 * Server.WrapRequest.
 */
using Boomlagoon.JSON;
using UnityEngine;

/// <summary>
/// GCM - Google Cloud Messaging.
/// </summary>
public class RegisterGCMRequest : AbstractRequest {
	/// <summary>
	/// Public and writable, so changing it alters the type of every request built afterwards.
	/// </summary>
	public static string CloudMessagingType = "GCM";

	public string clientId;
	public string platform;
	public string type;

	/// <summary>
	/// Leaves platform and type null, which SerializeJson then omits.
	/// </summary>
	public RegisterGCMRequest() { }

	public RegisterGCMRequest(string clientId) {
		this.clientId = clientId;
		// iOS and Android get their own names; any other platform, including the editor, is sent
		// as "UNKNOWN".
		switch (Application.platform) {
			case RuntimePlatform.IPhonePlayer:
				platform = "APPLEIOS";
				break;
			case RuntimePlatform.Android:
				platform = "ANDROID";
				break;
			default:
				platform = "UNKNOWN";
				break;
        }
		type = CloudMessagingType;
	}

	public static new RegisterGCMRequest Deserialize(string s) {
		return DeserializeJson(JsonObject.Parse(s));
	}
	public static new RegisterGCMRequest DeserializeJson(JsonObject source) {
		if (source == null)
			return null;

		RegisterGCMRequest result = new RegisterGCMRequest() {
			clientId = source.GetString("clientId"),
			platform = source.GetString("platform"),
			type = source.GetString("type"),
		};
		return result;
	}

	public override string Serialize() {
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson() {
		JsonObject result = new JsonObject();
		result.Add("_t", "RegisterGCMRequest");
		if (clientId != null)
			result.Add("clientId", clientId);
		if (platform != null)
			result.Add("platform", platform);
		if (type != null)
			result.Add("type", type);
		return result;
	}
	public override string url { get { return "gcm/registerv3"; } }

	public static AbstractRequest CreateRequest(string clientId) {
		if (Auth.currentAuth == null)
			return null;

		var request = new RegisterGCMRequest(clientId);
		return Server.WrapRequest(request);
	}
}

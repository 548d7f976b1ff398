using Boomlagoon.JSON;

namespace ServerSaveRequests
{
	/// <summary>
	/// Asks "friends/info" what the server knows of a player (a friend, or the player himself):
	/// FriendInfoResponse with the best score of each level.
	/// </summary>
	public class GetFriendInfoRequest : AbstractRequest
	{
		public string uid;
		public string partner;

		public GetFriendInfoRequest() { }

		private GetFriendInfoRequest(string uid, string partner)
		{
			this.uid = uid;
			this.partner = partner;
		}

		public static GetFriendInfoRequest Deserialize(string s)
		{
			return DeserializeJson(JsonObject.Parse(s));
		}

		public static GetFriendInfoRequest DeserializeJson(JsonObject source)
		{
			if (source == null)
				return null;
			return new GetFriendInfoRequest(source.GetString("uid"), source.GetString("partner"));
		}

		public override string Serialize()
		{
			return SerializeJson().ToString();
		}

		public JsonObject SerializeJson()
		{
			JsonObject result = new JsonObject();
			result.Add("_t", "GetFriendInfoRequest");
			if (uid != null)
				result.Add("uid", uid);
			if (partner != null)
				result.Add("partner", partner);
			return result;
		}

		public override string url { get { return "friends/info"; } }

		/// <summary>
		/// Null while signed out.
		/// </summary>
		public static AbstractRequest GetGetFriendInfoRequest(string uid, string partnerName)
		{
			return Server.WrapRequest(new GetFriendInfoRequest(uid, partnerName));
		}
	}
}

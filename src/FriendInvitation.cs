/*
 * Invitation record pairing an invitation timestamp with a user id, read from and written to JSON.
 * Unlike the other records here it writes no "_t" tag, and it omits invitedOn when zero and uid
 * when null.
 */
using Boomlagoon.JSON;
using System;

[Serializable]
public class FriendInvitation {
	public long invitedOn;
	public string uid;

	public FriendInvitation() { }
	/// <summary>
	/// Stores ticks in invitedOn unchanged.
	/// </summary>
	public FriendInvitation(long ticks, string uid) {
		invitedOn = ticks;
		this.uid = uid;
	}

	public static new FriendInvitation Deserialize(string s) {
		return DeserializeJson(JsonObject.Parse(s));
	}
	public static new FriendInvitation DeserializeJson(JsonObject source) {
		if (source == null)
			return null;

		FriendInvitation result = new FriendInvitation() {
			invitedOn = source.GetLong("invitedOn"),
			uid = source.GetString("uid"),
		};
		return result;
	}
	public string Serialize() {
		return SerializeJson().ToString();
	}
	public JsonObject SerializeJson() {
		JsonObject result = new JsonObject();
		if (invitedOn != 0)
			result.Add("invitedOn", invitedOn);
		if (uid != null)
			result.Add("uid", uid);
		return result;
	}
}

using System;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

/// <summary>
/// Sends a gift, a request or an answer to one (id) to friends at "friends/gift": the friends'
/// uids, the gift type and its data. The server answers with the friend list (GetFriendsResponse),
/// whose timers now include this gift.
/// </summary>
public class GiftRequest : AbstractRequest
{
	public List<string> uids;
	public GiftType type;
	public string id;
	public string data;

	public GiftRequest() { }

	private GiftRequest(List<string> uids, GiftType type, string id, string data)
	{
		this.uids = uids;
		this.type = type;
		this.id = id;
		this.data = data;
	}

	public static GiftRequest Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static GiftRequest DeserializeJson(JsonObject source)
	{
		if (source == null)
			return null;
		GiftRequest result = new GiftRequest() {
			id = source.GetString("id"),
			data = source.GetString("data"),
		};
		JSONArray uidsArray = source.GetArray("uids");
		if (uidsArray != null)
		{
			result.uids = new List<string>();
			foreach (JSONValue value in uidsArray)
				result.uids.Add(value.Str);
		}
		try
		{
			string typeName = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("type"));
			if (typeName != string.Empty)
				result.type = (GiftType)Enum.Parse(typeof(GiftType), typeName);
		}
		catch (Exception ex)
		{
			Debug.LogError("Enum parse error " + ex);
		}
		return result;
	}

	public override string Serialize()
	{
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson()
	{
		JsonObject result = new JsonObject();
		result.Add("_t", "GiftRequest");
		if (uids != null)
		{
			JSONArray uidsArray = new JSONArray();
			foreach (string uid in uids)
				uidsArray.Add(uid);
			result.Add("uids", uidsArray);
		}
		result.Add("type", Utils.EncodeNonAsciiCharacters(type.ToString()));
		if (id != null)
			result.Add("id", id);
		if (data != null)
			result.Add("data", data);
		return result;
	}

	public override string url { get { return "friends/gift"; } }

	/// <summary>
	/// Null while signed out (see Server.WrapRequest).
	/// </summary>
	public static GiftRequest GetGiftRequest(List<FriendInfo> friends, GiftType giftType, string id, string data = "")
	{
		var uids = new List<string>();
		foreach (FriendInfo friend in friends)
			uids.Add(friend.uid);
		return Server.WrapRequest(new GiftRequest(uids, giftType, id, data)) as GiftRequest;
	}
}

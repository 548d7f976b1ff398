using System;
using Boomlagoon.JSON;
using UnityEngine;

/// <summary>
/// A gift or message from a friend as the server hands it out: its id, type, sender (uid and
/// name), the data it carries and when it was sent (Unix milliseconds).
/// </summary>
public class GiftResponse
{
	public string id;
	public GiftType type;
	public string uid;
	public string sender;
	public string data;
	public long date;

	public GiftResponse() { }

	public static GiftResponse Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static GiftResponse DeserializeJson(JsonObject source)
	{
		if (source == null)
			return null;
		GiftResponse result = new GiftResponse();
		result.id = source.GetString("id");
		// LIFE stays when the type is empty or unknown.
		result.type = GiftType.LIFE;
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
		result.uid = source.GetString("uid");
		result.sender = source.GetString("sender");
		result.data = source.GetString("data");
		result.date = source.GetLong("date");
		return result;
	}

	public string Serialize()
	{
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson()
	{
		JsonObject result = new JsonObject();
		result.Add("_t", "GiftResponse");
		if (id != null)
			result.Add("id", id);
		result.Add("type", Utils.EncodeNonAsciiCharacters(type.ToString()));
		if (uid != null)
			result.Add("uid", uid);
		if (sender != null)
			result.Add("sender", sender);
		if (data != null)
			result.Add("data", data);
		if (date != 0)
			result.Add("date", date);
		return result;
	}
}

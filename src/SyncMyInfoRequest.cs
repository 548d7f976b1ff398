/*
 * Turns the profile into a JSON object tagged "_t" for the request body, and back; DeserializeJson
 * rebuilds it through the five-argument constructor and returns null for a null object.
 */
using Boomlagoon.JSON;

/// <summary>
/// Tells the server the player's own profile from the partner network at "friends/syncMyInfo":
/// name, photo url, gender, age and language.
/// </summary>
public class SyncMyInfoRequest : AbstractRequest
{
	public string name;
	public string photo;
	public string gender;
	public int age;
	public string lang;

	public SyncMyInfoRequest() { }

	public SyncMyInfoRequest(string name, string photo, string gender, int age, string lang)
	{
		this.name = name;
		this.photo = photo;
		this.gender = gender;
		this.age = age;
		this.lang = lang;
	}

	public static SyncMyInfoRequest Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static SyncMyInfoRequest DeserializeJson(JsonObject source)
	{
		if (source == null)
			return null;
		// age is read as a long and cast down to int.
		return new SyncMyInfoRequest(source.GetString("name"), source.GetString("photo"), source.GetString("gender"), (int)source.GetLong("age"), source.GetString("lang"));
	}

	public override string Serialize()
	{
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson()
	{
		JsonObject result = new JsonObject();
		result.Add("_t", "SyncMyInfoRequest");
		// Null fields are left out instead of being written as JSON null.
		if (name != null)
			result.Add("name", name);
		if (photo != null)
			result.Add("photo", photo);
		if (gender != null)
			result.Add("gender", gender);
		// An age of 0 counts as unset and is not written.
		if (age != 0)
			result.Add("age", (long)age);
		if (lang != null)
			result.Add("lang", lang);
		return result;
	}

	/// <summary>
	/// The path this request is posted to.
	/// </summary>
	public override string url { get { return "friends/syncMyInfo"; } }
}

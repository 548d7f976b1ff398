using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// The games the house ads have advertised, by package name; kept in the player's prefs so the
/// install reward can be given on a later start.
/// </summary>
public class HouseAdHistory
{
	public Dictionary<string, HouseAppInfo> appsAdvertised = new Dictionary<string, HouseAppInfo>();

	/// <summary>
	/// Null for empty or unreadable text.
	/// </summary>
	public static HouseAdHistory Deserialize(string s)
	{
		if (string.IsNullOrEmpty(s))
		{
			return null;
		}
		JsonObject source = JsonObject.Parse(s);
		JSONArray apps = source != null ? source.GetArray("appsAdvertised") : null;
		if (apps == null)
		{
			return null;
		}
		var history = new HouseAdHistory();
		foreach (JSONValue app in apps)
		{
			HouseAppInfo info = HouseAppInfo.DeserializeJson(app.Obj);
			if (info != null && !string.IsNullOrEmpty(info.packageName))
			{
				history.appsAdvertised[info.packageName] = info;
			}
		}
		return history;
	}

	public string Serialize()
	{
		var apps = new JSONArray();
		foreach (var pair in appsAdvertised)
		{
			apps.Add(pair.Value.SerializeJson());
		}
		var o = new JsonObject();
		o.Add("appsAdvertised", apps);
		return o.ToString();
	}
}

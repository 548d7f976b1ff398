using System.Collections.Generic;
using Boomlagoon.JSON;
/// <summary>
/// Class for serializing and deserializing th LoginToken class.
/// </summary>
public class LoginToken : RequestDecoder<LoginToken>
{
    /// <summary>
    /// encoded token of login <see width="false" />
    /// </summary>
    public string loginToken;
    /// <summary>
    /// data of account server keeps for account <see width="false">saved account data</see>
    /// </summary>
    public string data;
    /// <summary>
    /// Bonus responses delivered with the login. Stays null when the JSON has no "bonuses" array.
    /// </summary>
    public List<BonusResponse> bonuses;
    /// <summary>
    /// Read with GetBoolean. Only a true value is written back.
    /// </summary>
    public bool newAccount;
    /// <summary>
    /// Read as a 64-bit number. It is not written when 0.
    /// </summary>
    public long nextDayServerTime;
	/// <summary>
	/// Used by DeserializeJson, which fills every field afterwards.
	/// </summary>
	public LoginToken ()
	{
		
	}
	public override string ToString()
	{
		// The text form includes only the token and data, not the bonuses or flags.
		return string.Format ("LoginToken: {0}, Data: {1}", loginToken, data);
	}
    /// <summary>
    /// The new modifier hides the base static Deserialize so the result is typed as LoginToken.
    /// </summary>
    public static new LoginToken Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }
    /// <summary>
    /// Reads the token, data, bonus list, new-account flag and server time, then runs the
    /// OnDeserialized hook.
    /// </summary>
    public static new LoginToken DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        LoginToken object_ = new LoginToken();
        object_.loginToken = source.GetString("loginToken");
        object_.data = source.GetString("data");
        JSONArray tmp_array = source.GetArray("bonuses");
        if (tmp_array != null)
        {
            object_.bonuses = new List<BonusResponse>();
            // Entries are kept in array order, each decoded by BonusResponse.DeserializeJson.
            foreach (JSONValue item in tmp_array)
            {
                BonusResponse v = BonusResponse.DeserializeJson(item.Obj);
                object_.bonuses.Add(v);
            }
        }
        object_.newAccount = source.GetBoolean("newAccount");
        object_.nextDayServerTime = source.GetLong("nextDayServerTime");

        object_.OnDeserialized();
        return object_;
    }
    /// <summary>
    /// Serializes current object instance to JSON notation
    /// </summary>
    /// <returns>JSON notation</returns>
    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    /// <summary>
    /// Serializes current object instance to JSON object
    /// </summary>
    /// <returns>JSON object.</returns>
    public Boomlagoon.JSON.JsonObject SerializeJson()
    {
        Boomlagoon.JSON.JsonObject tab = new Boomlagoon.JSON.JsonObject();
        tab.Add(("_" + "t"), "LoginToken");
        // String fields are written only when non-null.
        if (this.loginToken != null)
        {
            tab.Add("loginToken", this.loginToken);
        }
        if (this.data != null)
        {
            tab.Add("data", this.data);
        }
        if (this.bonuses != null)
        {
            Boomlagoon.JSON.JSONArray bonusesArr = new Boomlagoon.JSON.JSONArray();
            foreach (BonusResponse item in this.bonuses)
            {
                if (item != null)
                {
                    bonusesArr.Add(item.SerializeJson());
                }
                else
                {
                    // Null entries are written as explicit JSON nulls, so the array keeps the
                    // list's count and positions.
                    bonusesArr.Add(new Boomlagoon.JSON.JSONValue((Boomlagoon.JSON.JsonObject)null));
                }
            }
            tab.Add("bonuses", bonusesArr);
        }
        // False and 0 are left out of the JSON.
        if (this.newAccount != false)
        {
            tab.Add("newAccount", this.newAccount);
        }
        if (this.nextDayServerTime != 0L)
        {
            tab.Add("nextDayServerTime", this.nextDayServerTime);
        }

        return tab;
    }

}

/*
 * Builds the device login request sent to "account/deviceauth". It holds the partner and data
 * strings added here, plus uid, email, password, game and version from AuthRequest, all written as
 * JSON after a "_t" tag.
 */
using Boomlagoon.JSON;
using UnityEngine;

public class DeviceAuthRequest : AuthRequest
{
    public string partner;
    public string data;

    public DeviceAuthRequest()
    {
    }

    /// <summary>
    /// data defaults to an empty string rather than null, so it is written as an empty value unless
    /// a caller passes null.
    /// </summary>
    public DeviceAuthRequest(string anUid, string partner, string data = "") : base(anUid)
    {
        this.partner = partner;
        this.data = data;
    }

    public override string Serialize()
    {
        JsonObject obj = this.SerializeJson();
        return obj.ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject jsonObject = new JsonObject();
        jsonObject.Add("_t", new JSONValue("DeviceAuthRequest"));
        // Keys are written in a fixed order, and any null field is left out.
        if (this.partner != null)
        {
            jsonObject.Add("partner", new JSONValue(this.partner));
        }
        if (this.data != null)
        {
            jsonObject.Add("data", new JSONValue(this.data));
        }
        if (this.uid != null)
        {
            jsonObject.Add("uid", new JSONValue(this.uid));
        }
        if (this.email != null)
        {
            jsonObject.Add("email", new JSONValue(this.email));
        }
        if (this.password != null)
        {
            jsonObject.Add("password", new JSONValue(this.password));
        }
        if (this.game != null)
        {
            jsonObject.Add("game", new JSONValue(this.game));
        }
        if (this.version != null)
        {
            jsonObject.Add("version", new JSONValue(this.version));
        }
        return jsonObject;
    }

    public override string url
    {
        get
        {
            return "account/deviceauth";
        }
    }
}

/*
 * Builds a login request that carries a data string and a game name alongside the uid, email,
 * password and version it shares with AuthRequest. It writes them as JSON tagged "FbAuthRequest".
 */
using Boomlagoon.JSON;
using UnityEngine;

public class FbAuthRequest : AuthRequest
{
    public string data;

    public FbAuthRequest()
    {
    }

    public FbAuthRequest(string anUid, string authMethod, string data, string game) : base(anUid, authMethod)
    {
        this.data = data;
        // game is assigned after the base constructor has run, so the value passed here is the one
        // that gets serialized.
        this.game = game;
    }

    public override string Serialize()
    {
        JsonObject obj = this.SerializeJson();
        return obj.ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject jsonObject = new JsonObject();
        jsonObject.Add("_t", new JSONValue("FbAuthRequest"));
        // Null fields are skipped, so a request built with the empty constructor serializes to the
        // tag alone.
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
}

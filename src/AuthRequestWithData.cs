/*
 * Builds a login request whose address is "account/" followed by an auth method, carrying a data
 * string along with the uid and the stored login and password. The constructor pulls the email and
 * password from Prefs. SerializeJson writes them with uid, game, version and data under a "_t"
 * tag, and DeserializeJson reads the same keys back.
 */
using Boomlagoon.JSON;

public class AuthRequestWithData : AuthRequest
{
    /// <summary>
    /// Not serialized, so an instance made by DeserializeJson or by the empty constructor has a
    /// null authMethod, and its url is just "account/".
    /// </summary>
    private readonly string authMethod;

    public string data;

    public AuthRequestWithData()
    {
    }

    public AuthRequestWithData(string anUid, string authMethod, string data) : base(anUid)
    {
        // Missing Prefs entries give empty strings rather than null, so email and password are
        // written out by SerializeJson.
        this.email = Prefs.GetString(PrefsKind.login, string.Empty);
        this.password = Prefs.GetString(PrefsKind.password, string.Empty);
        this.uid = anUid;
        this.authMethod = authMethod;
        this.data = data;
    }

    public new static AuthRequestWithData Deserialize(string s)
    {
        JsonObject jsonObject = JsonObject.Parse(s);
        return AuthRequestWithData.DeserializeJson(jsonObject);
    }

    public new static AuthRequestWithData DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        AuthRequestWithData result = new AuthRequestWithData
        {
            data = source.GetString("data"),
            uid = source.GetString("uid"),
            email = source.GetString("email"),
            password = source.GetString("password"),
            game = source.GetString("game"),
            version = source.GetString("version")
        };
        return result;
    }

    public override string Serialize()
    {
        JsonObject obj = this.SerializeJson();
        return obj.ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject jsonObject = new JsonObject();
        jsonObject.Add("_t", new JSONValue("AuthRequestWithData"));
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
            // Example: an authMethod of "guest" gives the url "account/guest".
            return "account/" + this.authMethod;
        }
    }

    public override string ToString()
    {
        // Appends data to the text that AuthRequest produces.
        return string.Format("{0}, Data: {1}", base.ToString(), this.data);
    }
}

/*
 * A request whose url is "payment", carrying a type, source and language, serialized as a JSON
 * object tagged with "_t": "InitPayment".
 */
using Boomlagoon.JSON;

public class InitPayment : AbstractRequest {

	public override string url {
		get {
			return "payment";
		}
	}

	public string type;
	public string source;
	public string lang;

    public InitPayment() { }

	/// <summary>
	/// Fills lang from Localization.language at construction time. type is left null, so it is
	/// omitted from the JSON unless it is set afterwards.
	/// </summary>
	public InitPayment(string source)
	{
		this.source = source;
		this.lang = Localization.language;
	}

    /// <summary>
    /// The new modifier hides the base Deserialize, and the "_t" tag is not read back.
    /// </summary>
    public static new InitPayment Deserialize (string s) {
        JsonObject jsonObject = JsonObject.Parse(s);
        return DeserializeJson(jsonObject);
    }

    public static InitPayment DeserializeJson(JsonObject source) {
        if (source == null) {
            return null;
        }
        InitPayment retval = new InitPayment();
        retval.type = source.GetString("type");
        retval.source = source.GetString("source");
        retval.lang = source.GetString("lang");
        return retval;
    }

    public override string Serialize() {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject retval = new JsonObject();
        retval.Add("_t", "InitPayment");
        if (type != null) {
            retval.Add("type", type);
        }
        if (source != null) {
            retval.Add("source", source);
        }
        if (lang != null) {
            retval.Add("lang", lang);
        }
        return retval;
    }
}

/*
 * Holds a string key and a string value and converts the pair to and from JSON.
 */
using Boomlagoon.JSON;

[System.Serializable()]
public class StringToStringPair {
    public string key;

    public string value;

    public StringToStringPair () {
    }

    public static StringToStringPair Deserialize (string s) {
        JsonObject jsonObject = JsonObject.Parse(s);
        return DeserializeJson(jsonObject);
    }

    public static StringToStringPair DeserializeJson(JsonObject source) {
        if (source == null) {
            return null;
        }
        StringToStringPair retval = new StringToStringPair();
        retval.key = source.GetString("key");
        retval.value = source.GetString("value");
        return retval;
    }

    public string Serialize() {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject retval = new JsonObject();
        // A null key or value is left out of the output rather than written as JSON null, while an
        // empty string is written as is.
        if (key != null) {
            retval.Add("key", key);
        }
        if (value != null) {
            retval.Add("value", value);
        }
        return retval;
    }
}

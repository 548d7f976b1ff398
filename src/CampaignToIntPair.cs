/*
 * Pairs a Campaign key with an integer and converts the pair to and from JSON, encoding the enum
 * as its name.
 */
using Boomlagoon.JSON;
using System;

[System.Serializable()]
public class CampaignToIntPair {
    public Campaign key;

    public int value;

    public CampaignToIntPair () {
    }

    public static CampaignToIntPair Deserialize (string s) {
        JsonObject jsonObject = JsonObject.Parse(s);
        return DeserializeJson(jsonObject);
    }

    public static CampaignToIntPair DeserializeJson(JsonObject source) {
        if (source == null) {
            return null;
        }
        CampaignToIntPair retval = new CampaignToIntPair();
        // An empty or unparseable key name leaves Campaign.None. A parse failure is logged, and
        // deserialization continues with value.
        retval.key = Campaign.None;
        try {
            string decodedName = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("key"));
            if (decodedName != string.Empty) {
                retval.key = (Campaign)System.Enum.Parse(typeof(Campaign), decodedName);
            }
        }
        catch(Exception ex) {
            UnityEngine.Debug.LogError("Enum parse error " + ex);
        }
        // The value is read as a long and narrowed to int.
        retval.value = (int)source.GetLong("value");
        return retval;
    }

    public string Serialize() {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject retval = new JsonObject();
        retval.Add("key", Utils.EncodeNonAsciiCharacters(key.ToString()));
        // The key is always emitted, while a value of zero is left out of the JSON.
        if (value != default(int)) {
            retval.Add("value", value);
        }
        return retval;
    }
}

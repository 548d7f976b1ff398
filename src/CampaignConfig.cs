/*
 * Describes a campaign entry as a Campaign value, a LevelType and a level count, and round-trips
 * it through JSON. Enum fields travel as their names, passed through
 * Utils.EncodeNonAsciiCharacters on the way out and Utils.DecodeEncodedNonAsciiCharacters on the
 * way in.
 */
using Boomlagoon.JSON;
using System;

[System.Serializable()]
public class CampaignConfig {
    public Campaign campaign;

    public LevelType type;

    public int levelCount;

    public CampaignConfig () {
    }

    public static CampaignConfig Deserialize (string s) {
        JsonObject jsonObject = JsonObject.Parse(s);
        return DeserializeJson(jsonObject);
    }

    public static CampaignConfig DeserializeJson(JsonObject source) {
        if (source == null) {
            return null;
        }
        CampaignConfig retval = new CampaignConfig();
        // The defaults set before parsing stay in place when the decoded name is empty or when
        // Enum.Parse throws on an unknown name. The exception is logged, not rethrown, so one bad
        // field does not stop the rest from loading.
        retval.campaign = Campaign.None;
        try {
            string decodedName = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("campaign"));
            if (decodedName != string.Empty) {
                retval.campaign = (Campaign)System.Enum.Parse(typeof(Campaign), decodedName);
            }
        }
        catch(Exception ex) {
            UnityEngine.Debug.LogError("Enum parse error " + ex);
        }
        retval.type = LevelType.Normal;
        try {
            string decodedName = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("type"));
            if (decodedName != string.Empty) {
                retval.type = (LevelType)System.Enum.Parse(typeof(LevelType), decodedName);
            }
        }
        catch(Exception ex) {
            UnityEngine.Debug.LogError("Enum parse error " + ex);
        }
        retval.levelCount = (int)source.GetLong("levelCount");
        return retval;
    }

    public string Serialize() {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject retval = new JsonObject();
        retval.Add("campaign", Utils.EncodeNonAsciiCharacters(campaign.ToString()));
        retval.Add("type", Utils.EncodeNonAsciiCharacters(type.ToString()));
        // Both enum fields are always written, but a zero levelCount is omitted.
        if (levelCount != default(int)) {
            retval.Add("levelCount", levelCount);
        }
        return retval;
    }
}

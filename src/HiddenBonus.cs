/*
 * Holds a bonus id with its status and the time it was received, and converts it to and from a
 * JSON object tagged "HiddenBonus". Reading is tolerant: a bad status keeps None, a bad date keeps
 * the default DateTime, and each problem is logged.
 */
using System;
using Boomlagoon.JSON;

public class HiddenBonus
{
    public string      bonusId;
    public BonusStatus status;
    public DateTime    receivedAt;

    public HiddenBonus() { }

    public static HiddenBonus Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static HiddenBonus DeserializeJson(JsonObject source)
    {
        if (source == null) return null;

        HiddenBonus _instance = new HiddenBonus();
        _instance.bonusId = source.GetString("bonusId");
        _instance.status = BonusStatus.None;
        try
        {
            string enumValue = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("status"));
            if (enumValue != string.Empty)
            {
                _instance.status = (BonusStatus) Enum.Parse(typeof(BonusStatus), enumValue);
            }
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError("Enum parse error " + e);
        }
        if (!string.IsNullOrEmpty(source.GetString("receivedAt")))
        {
            try
            {
                // DateTime.Parse here and the ToString() in SerializeJson both follow the current
                // culture, so a stored date reads back only under a compatible culture. A
                // FormatException leaves receivedAt at its default.
                _instance.receivedAt = DateTime.Parse(source.GetString("receivedAt"));
            }
            catch (FormatException)
            {
                UnityEngine.Debug.Log("Wrong date format: " + source.GetString("receivedAt"));
            }
        }
        return _instance;
    }

    public string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject obj = new JsonObject();
        
        obj.Add("_t", "HiddenBonus");
        
        if (bonusId != null)
        {
            obj.Add("bonusId", bonusId);
        }
        
        obj.Add("status", Utils.EncodeNonAsciiCharacters(status.ToString()));
        
        // An unset default(DateTime) is not written, and DeserializeJson then leaves the field
        // unset as well.
        if (receivedAt != default(DateTime))
        {
            obj.Add("receivedAt", receivedAt.ToString());
        }
        
        return obj;
    }

    
}

/*
 * Records one bonus's use: the last-used time, a chain counter and a one-time flag. It round-trips
 * through JSON. Default values (MinValue, 0, false) are not written, and reading falls back to
 * them when a value is missing or the date is bad.
 */
using System;
using UnityEngine;
using Boomlagoon.JSON;
public class BonusHistory
{
    public DateTime lastUsed = DateTime.MinValue;
    public int chainedUse;
    public bool oneTimeAllowed;

    public BonusHistory()
    {
    }

    public BonusHistory(DateTime lastUsed, int chainedUse)
    {
        this.lastUsed = lastUsed;
        this.chainedUse = chainedUse;
    }

    public static BonusHistory Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static BonusHistory DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        BonusHistory object_ = new BonusHistory();
        // A missing or empty date keeps DateTime.MinValue, meaning never used.
        if (!String.IsNullOrEmpty(source.GetString("lastUsed")))
        {
            try
            {
                // DateTime.Parse and the DateTime.ToString used in SerializeJson both follow the
                // current culture. A saved date reads back reliably only under the same culture.
                object_.lastUsed = DateTime.Parse(source.GetString("lastUsed"));
            }
            catch (FormatException)
            {
                // An unparsable date is logged and left as MinValue instead of failing the whole
                // record.
                Debug.Log("Wrong date format: " + source.GetString("lastUsed"));
            }
        }
        // The JSON number is read as long and narrowed to int.
        object_.chainedUse = (int)source.GetLong("chainedUse");
        object_.oneTimeAllowed = source.GetBoolean("oneTimeAllowed");
        return object_;
    }

    public string Serialize()
    {
        return SerializeJson().ToString();
    }

    public Boomlagoon.JSON.JsonObject SerializeJson()
    {
        Boomlagoon.JSON.JsonObject tab = new Boomlagoon.JSON.JsonObject();
        tab.Add(("_" + "t"), "BonusHistory");
        // MinValue is skipped, which matches the default the reader keeps when the key is absent.
        if (this.lastUsed != System.DateTime.MinValue)
        {
            tab.Add("lastUsed", this.lastUsed.ToString());
        }
        if (this.chainedUse != 0)
        {
            tab.Add("chainedUse", this.chainedUse);
        }
        if (this.oneTimeAllowed != false)
        {
            tab.Add("oneTimeAllowed", this.oneTimeAllowed);
        }

        return tab;
    }
}

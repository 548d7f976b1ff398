/*
 * Maps bonus ids to their BonusHistory records and round-trips that map through JSON under
 * "histories". The dictionary stays null until the first AddHistory or until a JSON "histories"
 * object is read. GetHistory handles both the null map and unknown ids by returning null.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

public class BonusHistoryHolder
{
    public Dictionary<string, BonusHistory> histories;

    /// <summary>
    /// Creates the dictionary on first use. A later history for the same name replaces the earlier
    /// one.
    /// </summary>
    public void AddHistory(string name, BonusHistory history)
    {
        if (histories == null)
        {
            histories = new Dictionary<string, BonusHistory>();
        }
        histories[name] = history;
    }

    /// <summary>
    /// Returns null both when nothing was ever added and when the name is unknown.
    /// </summary>
    public BonusHistory GetHistory(string name)
    {
        if (histories == null)
        {
            return null;
        }
        BonusHistory retv;
        histories.TryGetValue(name, out retv);
        return retv;
    }

    public static BonusHistoryHolder Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static BonusHistoryHolder DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        BonusHistoryHolder object_ = new BonusHistoryHolder();
        Boomlagoon.JSON.JsonObject historiesJson = source.GetObject("histories");
        // Without a "histories" object the dictionary stays null, the same state as a new holder.
        if (historiesJson != null)
        {
            object_.histories = new Dictionary<string, BonusHistory>();
            foreach (KeyValuePair<string, Boomlagoon.JSON.JSONValue> entry in historiesJson)
            {
                string k = entry.Key;
                // Each value goes through BonusHistory.DeserializeJson, which returns null for a
                // null object.
                BonusHistory v = BonusHistory.DeserializeJson(entry.Value.Obj);
                object_.histories.Add(k, v);
            }
        }

        return object_;
    }

    public string Serialize()
    {
        return SerializeJson().ToString();
    }

    public Boomlagoon.JSON.JsonObject SerializeJson()
    {
        Boomlagoon.JSON.JsonObject tab = new Boomlagoon.JSON.JsonObject();
        tab.Add(("_" + "t"), "BonusHistoryHolder");
        if (this.histories != null)
        {
            Boomlagoon.JSON.JsonObject historiesJson = new Boomlagoon.JSON.JsonObject();
            foreach (KeyValuePair<string, BonusHistory> entry in this.histories)
            {
                // Null histories are dropped on write, so after a round trip their ids are absent
                // and GetHistory still returns null for them.
                if (entry.Value != null)
                {
                    historiesJson.Add(entry.Key.ToString(), entry.Value.SerializeJson());
                }
            }
            tab.Add("histories", historiesJson);
        }

        return tab;
    }
}

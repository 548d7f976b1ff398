using System;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

/// <summary>
/// Daily bonus table held as three parallel lists (amounts, reward types, names), all indexed by
/// day. ToBonusResponse reads the same index from each list to build a PER_DAY_CHAINED
/// BonusResponse. Deserialization creates a list only when its JSON array is present. Reward type
/// strings are decoded with Utils and parsed by enum name, falling back to RUBIES when the string
/// is empty or the parse fails. OnDeserialized runs after all three lists are filled. Serialization
/// writes each non-null list as an array under a "_t" type tag.
/// </summary>
public class DailyBonusConfig : RequestDecoder<DailyBonusConfig>
{
    public List<int> amount;
    public List<RewardType> rewardType;
    public List<string> name;

    public BonusResponse ToBonusResponse(int day)
    {
        // The valid range comes from amount alone, so rewardType and name must be at least as
        // long. With 7 amounts, days 0 to 6 work, and day 7 logs an error and returns null.
        if (day < 0 || day >= amount.Count)
        {
            Debug.LogError("Day out of range: " + day + "Should be from 0 to " + amount.Count);
            return null;
        }
        BonusResponse item = new BonusResponse();
        item.bonusType = BonusType.PER_DAY_CHAINED;
        item.day = day;
        item.rewardType = rewardType[day];
        item.amount = amount[day];
        item.name = name[day];
        return item;
    }


    public static new DailyBonusConfig Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }
    public static new DailyBonusConfig DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        DailyBonusConfig object_ = new DailyBonusConfig();
        JSONArray tmp_array = source.GetArray("amount");
        if (tmp_array != null)
        {
            object_.amount = new List<int>();
            foreach (JSONValue item in tmp_array)
            {
                // Each JSON number is read as long and narrowed to int.
                Int32 v = (int)item.Long;
                object_.amount.Add(v);
            }
        }
        tmp_array = source.GetArray("rewardType");
        if (tmp_array != null)
        {
            object_.rewardType = new List<RewardType>();
            foreach (JSONValue item in tmp_array)
            {
                // A failed or empty entry still adds RUBIES, which keeps this list aligned by
                // index with amount and name.
                RewardType v = RewardType.RUBIES;
                try
                {
                    string rewardTypeStr = Utils.DecodeEncodedNonAsciiCharacters(item.Str);
                    if (rewardTypeStr != string.Empty)
                    {
                        v = (RewardType)Enum.Parse(typeof(RewardType), rewardTypeStr);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError("Enum parse error " + e);
                }
                object_.rewardType.Add(v);
            }
        }
        tmp_array = source.GetArray("name");
        if (tmp_array != null)
        {
            object_.name = new List<string>();
            foreach (JSONValue item in tmp_array)
            {
                string v = item.Str;
                object_.name.Add(v);
            }
        }

        // Runs after all three lists are filled.
        object_.OnDeserialized();
        return object_;
    }
    /// <summary>
    /// Serializes current object instance to JSON notation
    /// </summary>
    /// <returns>JSON notation</returns>
    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    /// <summary>
    /// Serializes current object instance to JSON object
    /// </summary>
    /// <returns>JSON object.</returns>
    public Boomlagoon.JSON.JsonObject SerializeJson()
    {
        Boomlagoon.JSON.JsonObject tab = new Boomlagoon.JSON.JsonObject();
        tab.Add(("_" + "t"), "DailyBonusConfig");
        if (this.amount != null)
        {
            Boomlagoon.JSON.JSONArray amountArr = new Boomlagoon.JSON.JSONArray();
            foreach (Int32 item in this.amount)
            {
                amountArr.Add(item);
            }
            tab.Add("amount", amountArr);
        }
        if (this.rewardType != null)
        {
            Boomlagoon.JSON.JSONArray rewardTypeArr = new Boomlagoon.JSON.JSONArray();
            foreach (RewardType item in this.rewardType)
            {
                // Reward types are written as plain enum names. The reader decodes them with Utils
                // before parsing.
                rewardTypeArr.Add(item.ToString());
            }
            tab.Add("rewardType", rewardTypeArr);
        }
        if (this.name != null)
        {
            Boomlagoon.JSON.JSONArray nameArr = new Boomlagoon.JSON.JSONArray();
            foreach (String item in this.name)
            {
                nameArr.Add(item.ToString());
            }
            tab.Add("name", nameArr);
        }
        return tab;
    }
}

/*
 * Holds one reward entry as three raw fields (a type name, an item name and an amount) and
 * converts it to and from a JSON object tagged "BonusItem". The typed accessors parse the strings
 * again on every call. Each accessor returns its neutral value (None or 0) unless type names the
 * matching reward type.
 */
using System;
using System.Text;
using Boomlagoon.JSON;

public class BonusItem
{
    public string type;
    public string item;
    public int    amount;

    public BonusItem() { }

    public override string ToString() { return "Type: " + type + " Item: " + item + " Amount: " + amount; }

    /// <summary>
    /// The parse is case-sensitive, so a type of "gold" or null throws, and so do the three
    /// accessors below that call this method.
    /// </summary>
    public RewardType GetRewardType()
    {
        return (RewardType)Enum.Parse(typeof(RewardType), type);
    }

    public ArtifactKind GetArtifactKind()
    {
        return GetRewardType() != RewardType.ITEM ? ArtifactKind.None : (ArtifactKind)Enum.Parse(typeof(ArtifactKind), item, true);
    }

    public int GetHours()
    {
        return GetRewardType() != RewardType.UNLIMITED_LIVES ? 0 : amount;
    }

    public SpellKind GetSpellKind()
    {
        return GetRewardType() != RewardType.BOOSTER ? SpellKind.None : (SpellKind)Enum.Parse(typeof(SpellKind), item, true);
    }

    public static BonusItem Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static BonusItem DeserializeJson(JsonObject source)
    {
        if (source == null) return null;

        BonusItem _instance = new BonusItem();
        _instance.type = source.GetString("type");
        _instance.item = source.GetString("item");
        _instance.amount = (int)source.GetLong("amount");
        return _instance;
    }

    public string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject obj = new JsonObject();
        
        obj.Add("_t", "BonusItem");
        
        if (type != null)
        {
            obj.Add("type", type);
        }
        
        if (item != null)
        {
            obj.Add("item", item);
        }
        
        // Null strings and a zero amount are left out of the output.
        if (amount != 0)
        {
            obj.Add("amount", (long) amount);
        }
        
        return obj;
    }

    
}

/*
 * Describes one granted bonus as it is sent to or received from the server: the bonus kind, the
 * reward type and amount, and an optional daily-bonus config. Instances are built in two ways.
 * Either they come from a Bonus and its Reward, and then name stores the item or booster kind as
 * text, or DeserializeJson builds them and falls back to defaults for unreadable enum fields. The
 * getters turn name back into an ArtifactKind or SpellKind, and RewardHelper uses these objects to
 * grant, name and show rewards.
 */
using System;
using Boomlagoon.JSON;

public class BonusResponse : RequestDecoder<BonusResponse>
{
    public BonusType bonusType;
    public RewardType rewardType;
    public bool       completed;
    public int        amount;
    public string     name;
    public int        day;
    public DailyBonusConfig config;

    /// <summary>
    /// A bare reward is wrapped in a OneTimeBonus with an empty id, so the two-argument constructor
    /// can read bonusType from it.
    /// </summary>
    public BonusResponse(Reward reward): this(new OneTimeBonus(string.Empty, reward), reward)
    {
    }

    public BonusResponse(Bonus bonus, Reward reward)
    {
        amount = reward.amount;
        bonusType = bonus.bonusType;
        completed = true;
        rewardType = reward.rewardType;
        // Only ITEM and BOOSTER fill name. For every other reward type name stays null, and the
        // kind getters below return None without reading it.
        switch (rewardType)
        {
            case RewardType.ITEM:
                name = reward.artifactKind.ToString();
                break;
            case RewardType.BOOSTER:
                name = reward.boosterType.ToString();
                break;
        }
    }

    public BonusResponse(Bonus bonus, Reward reward, int day) : this(bonus, reward)
    {
        this.day = day;
    }

    public BonusResponse() { }

    public override string ToString() 
    {
    	return string.Format("BonusType: {0}, RewardType: {1}, Completed: {2}, Amount: {3}, Name: {4}, Day: {5}", bonusType, rewardType, completed, amount, name, day);
    }

    public ArtifactKind GetArtifactKind()
    {
        // Reads back the text the constructor stored, ignoring case, so the ArtifactKind survives
        // the round trip through name.
        return rewardType != RewardType.ITEM ? ArtifactKind.None : (ArtifactKind)Enum.Parse(typeof(ArtifactKind), name, true);
    }

    public SpellKind GetSpellKind()
    {
        return rewardType != RewardType.BOOSTER ? SpellKind.None : (SpellKind)Enum.Parse(typeof(SpellKind), name, true);
    }
    public static BonusResponse GetAsBonusResponse(Bonus bonus)
    {
        // A null reward is turned into a NotImplementedException, never into a null response.
        Reward reward = bonus.GetReward();
        if (reward == null)
        {
            throw new NotImplementedException("Bonus" + bonus.bonusId + " cannot be converted to BonusResponse");
        }
        return new BonusResponse(bonus, reward);
    }

    public static BonusResponse GetAsBonusResponse(Bonus bonus, int day)
    {
        Reward reward = bonus.GetReward(day);
        if (reward == null)
        {
            throw new NotImplementedException("Bonus" + bonus.bonusId + " cannot be converted to BonusResponse for day " + day);
        }
        return new BonusResponse(bonus, reward, day);
    }

    public int GetHours()
    {
        return rewardType != RewardType.UNLIMITED_LIVES ? 0 : amount;
    }

    public static BonusResponse Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static BonusResponse DeserializeJson(JsonObject source)
    {
        if (source == null) return null;

        BonusResponse _instance = new BonusResponse();
        // Missing, empty or unparseable enum text keeps the default set here (PER_DAY, and RUBIES
        // below). Parse errors are logged, not rethrown.
        _instance.bonusType = BonusType.PER_DAY;
        try
        {
            string enumValue = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("bonusType"));
            if (enumValue != string.Empty)
            {
                _instance.bonusType = (BonusType) Enum.Parse(typeof(BonusType), enumValue);
            }
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError("Enum parse error " + e);
        }
        _instance.rewardType = RewardType.RUBIES;
        try
        {
            string enumValue = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("rewardType"));
            if (enumValue != string.Empty)
            {
                _instance.rewardType = (RewardType) Enum.Parse(typeof(RewardType), enumValue);
            }
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError("Enum parse error " + e);
        }
        _instance.completed = source.GetBoolean("completed");
        // amount and day are read as long and narrowed to int.
        _instance.amount = (int)source.GetLong("amount");
        _instance.name = source.GetString("name");
        _instance.day = (int)source.GetLong("day");
        JsonObject dailyBonusConfig = source.GetObject("config");
        if (dailyBonusConfig != null)
        {
            _instance.config = DailyBonusConfig.DeserializeJson(dailyBonusConfig);
            
        }
        // This is called last, once every field including config has been filled.
        _instance.OnDeserialized();
        return _instance;
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject obj = new JsonObject();
        
        obj.Add("_t", "BonusResponse");
        // Enum fields are always written, encoded the same way DeserializeJson decodes them. The
        // other fields are left out when they are false, 0 or null.
        obj.Add("bonusType", Utils.EncodeNonAsciiCharacters(bonusType.ToString()));
        
        obj.Add("rewardType", Utils.EncodeNonAsciiCharacters(rewardType.ToString()));
        
        if (completed != false)
        {
            obj.Add("completed", completed);
        }
        
        if (amount != 0)
        {
            obj.Add("amount", (long)amount);
        }
        
        if (name != null)
        {
            obj.Add("name", name);
        }
        
        if (day != 0)
        {
            obj.Add("day", (long)day);
        }
        
        if (config != null)
        {
            obj.Add("config", config.SerializeJson());
        }
        
        return obj;
    }

    
}

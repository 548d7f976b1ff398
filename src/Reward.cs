/*
 * Describes one reward: a type, an amount, and a booster or artifact kind that matters only for
 * BOOSTER or ITEM rewards. Process hands it to RewardHelper through getters that blank out kinds
 * that don't apply and report hours only for unlimited lives. JSON stores the enum names after
 * Utils encoding. Reading decodes them, falls back to RUBIES or None when a name is empty or fails
 * to parse, and treats a missing amount as read by GetLong.
 */
using System;
using Boomlagoon.JSON;
using UnityEngine;
[System.Serializable]
public class Reward
{
    public RewardType rewardType;
    public int amount;
    /// <summary>
    /// Used only when rewardType is BOOSTER. GetSpellKind returns None otherwise.
    /// </summary>
    public SpellKind boosterType;
    /// <summary>
    /// Used only when rewardType is ITEM. GetArtifactKind returns None otherwise.
    /// </summary>
    public ArtifactKind artifactKind;

    public Reward ()
    {

    }

    public Reward(RewardType rewardType, int amount)
    {
        this.rewardType = rewardType;
        this.amount = amount;
    }

    /// <summary>
    /// Sets the type to BOOSTER, so the booster kind is not ignored.
    /// </summary>
    public Reward(SpellKind boosterType, int amount)
    {
        this.rewardType = RewardType.BOOSTER;
        this.amount = amount;
        this.boosterType = boosterType;
    }

    /// <summary>
    /// Stores the booster kind whatever the type. It counts only if the type is BOOSTER.
    /// </summary>
    public Reward(RewardType rewardType, int amount, SpellKind boosterType)
    {
        this.rewardType = rewardType;
        this.amount = amount;
        this.boosterType = boosterType;
    }

    /// <summary>
    /// An item reward is always a single artifact.
    /// </summary>
    public Reward(ArtifactKind artifactKind)
    {
        this.rewardType = RewardType.ITEM;
        this.amount = 1;
        this.artifactKind = artifactKind;
    }

    public void Process()
    {
        // Example: new Reward(RewardType.UNLIMITED_LIVES, 24) passes amount 24, SpellKind.None,
        // ArtifactKind.None and 24 hours.
        RewardHelper.Process(rewardType, amount, GetSpellKind(), GetArtifactKind(), GetHours());  
    }

    public override string ToString()
    {
        // For a booster of kind K with amount 3 this gives "Reward-BOOSTER(K x3)". Other types
        // leave the kind part empty, for example "Reward-RUBIES(x50)".
        return string.Format("Reward-{0}({1}x{2})", rewardType, 
            ((rewardType == RewardType.BOOSTER ? boosterType + " " : string.Empty) +
            (rewardType == RewardType.ITEM ? artifactKind + " " : string.Empty)), amount);
    }

    public ArtifactKind GetArtifactKind()
    {
        if (rewardType != RewardType.ITEM)
        {
            return ArtifactKind.None;
        }
        return artifactKind;
    }

    public SpellKind GetSpellKind()
    {
        if (rewardType != RewardType.BOOSTER)
        {
            return SpellKind.None;
        }
        return boosterType;
    }

    public int GetHours()
    {
        // For unlimited lives the amount is counted in hours. Every other type reports 0 hours.
        if(rewardType == RewardType.UNLIMITED_LIVES)
        {
            return amount;
        }
        return 0;
    }

    public static Reward Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static Reward DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }
        Reward object_ = new Reward();
        // Set before parsing so a missing, empty or unparsable type yields a rubies reward.
        object_.rewardType = RewardType.RUBIES;
        try
        {
            string rewardTypeStr = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("rewardType"));
            if (rewardTypeStr != string.Empty)
            {
                object_.rewardType = (RewardType)Enum.Parse(typeof(RewardType), rewardTypeStr);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Enum parse error " + e);
        }
        // The JSON number is read as long and narrowed to int.
        object_.amount = (int)source.GetLong("amount");
        // Defaults to None, which is kept when the name is empty or fails to parse.
        object_.boosterType = SpellKind.None;
        try
        {
            string boosterTypeStr = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("boosterType"));
            if (boosterTypeStr != string.Empty)
            {
                object_.boosterType = (SpellKind)Enum.Parse(typeof(SpellKind), boosterTypeStr);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Enum parse error " + e);
        }
        object_.artifactKind = ArtifactKind.None;
        try
        {
            string artifactKindStr = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("artifactKind"));
            if (artifactKindStr != string.Empty)
            {
                object_.artifactKind = (ArtifactKind)Enum.Parse(typeof(ArtifactKind), artifactKindStr);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Enum parse error " + e);
        }
        return object_;
    }
    public JsonObject SerializeJson()
    {
        JsonObject tab = new JsonObject();
        // All three enum names are always written, even None kinds. The amount is skipped when it
        // is 0.
        tab.Add("rewardType", Utils.EncodeNonAsciiCharacters(rewardType.ToString()));
        if (this.amount != 0)
        {
            tab.Add("amount", this.amount);
        }
        tab.Add("boosterType", Utils.EncodeNonAsciiCharacters(boosterType.ToString()));
        tab.Add("artifactKind", Utils.EncodeNonAsciiCharacters(artifactKind.ToString()));
        return tab;
    }
    /// <summary>
    /// Serializes current object instance to JSON notation
    /// </summary>
    /// <returns>JSON notation</returns>
    public string Serialize()
    {
        return SerializeJson().ToString();
    }
}

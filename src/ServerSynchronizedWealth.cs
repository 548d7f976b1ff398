/*
 * Tracks a player's resource amounts and time-limited enchants, implements PlayerWealth on top of
 * them, and converts the whole state to and from JSON. Amounts live in Resources as pint values
 * and enchants in enchantsDict, keyed by WealthType. The enchants set is only a loading path that
 * OnDeserialized folds into enchantsDict and then empties. Every member read or written is
 * bracketed by PintHelper.PushMemberName and PopMemberName, so pushes and pops must stay paired
 * when members are added. WealthEnchant stores an optional expiration time, where null means the
 * enchant never expires.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Boomlagoon.JSON;

public class ServerSynchronizedWealth : RequestDecoder<ServerSynchronizedWealth>, PlayerWealth
{
    /// <summary>
    /// Keyed by resource type. Types with no entry read as 0 through Get and are created on demand
    /// by AddLocally.
    /// </summary>
    public Dictionary<WealthType, pint> Resources;

    /// <summary>
    /// Only filled during loading; OnDeserialized moves each entry into enchantsDict and clears the
    /// set.
    /// </summary>
    public HashSet<WealthType> enchants = new HashSet<WealthType>();
    public Dictionary<WealthType, WealthEnchant> enchantsDict = new Dictionary<WealthType, WealthEnchant>();

    /// <summary>
    /// Starting state: rubies from The.rubySetup.StartingRubies(), lives at Wealth.GetMaxLives(),
    /// and the heart timer at the current UTC time.
    /// </summary>
    public ServerSynchronizedWealth()
    {
        Resources = new Dictionary<WealthType, pint>();
        Resources[WealthType.RUBIES] = The.rubySetup.StartingRubies();
        Resources[WealthType.LIVES] = Wealth.GetMaxLives();
        lastHeartIncrease = DateTime.UtcNow;
    }

    public static new ServerSynchronizedWealth Deserialize (string s) {
        JsonObject jsonObject = JsonObject.Parse(s);
        return DeserializeJson(jsonObject);
    }

    public static ServerSynchronizedWealth DeserializeJson(JsonObject source) {
        if (source == null) {
            return null;
        }
        // The constructor's starting rubies, lives and timer are the fallback. A present
        // "Resources" object replaces the whole dictionary, so types missing from it are absent
        // rather than at their starting values.
        ServerSynchronizedWealth retval = new ServerSynchronizedWealth();
        PintHelper.PushMemberName("Resources");
        var resourcesJson = source.GetObject("Resources");
        if(resourcesJson != null) {
            retval.Resources = new Dictionary<WealthType, pint>();
            foreach (System.Collections.Generic.KeyValuePair<string, JSONValue> kv in resourcesJson)
            {
                // A key that cannot be parsed is skipped; an empty key falls back to RUBIES. Two keys
                // decoding to the same type make Dictionary.Add throw ArgumentException.
                WealthType decodedKey = WealthType.RUBIES;
                try {
                    string decodedName = Utils.DecodeEncodedNonAsciiCharacters(kv.Key);
                    if (decodedName != string.Empty) {
                        decodedKey = (WealthType)System.Enum.Parse(typeof(WealthType), decodedName);
                    }
                }
                catch(Exception ex) {
                    UnityEngine.Debug.LogError("Enum parse error " + ex);
                    continue;
                }
                // The resource name is pushed before pint.Parse, so the parse runs with both the
                // member name and the key on the PintHelper stack.
                PintHelper.PushMemberName(decodedKey.ToString());
                pint amount = pint.Parse(kv.Value);
                PintHelper.PopMemberName();
                retval.Resources.Add(decodedKey, amount);
            }
        }
        PintHelper.PopMemberName();
        PintHelper.PushMemberName("enchants");
        var enchantsJson = source.GetArray("enchants");
        if(enchantsJson != null) {
            retval.enchants = new HashSet<WealthType>();
            foreach (JSONValue el in enchantsJson) {
                // An empty or unparseable name is skipped. Duplicates collapse in the HashSet.
                WealthType decodedEl = WealthType.RUBIES;
                try {
                    string decodedName = Utils.DecodeEncodedNonAsciiCharacters(el.Str);
                    if (decodedName != string.Empty) {
                        decodedEl = (WealthType)System.Enum.Parse(typeof(WealthType), decodedName);
                    }
                    else {
                        continue;
                    }
                }
                catch(Exception ex) {
                    UnityEngine.Debug.LogError("Enum parse error " + ex);
                    continue;
                }
                retval.enchants.Add(decodedEl);
            }
        }
        PintHelper.PopMemberName();
        PintHelper.PushMemberName("enchantsDict");
        var enchantsDictJson = source.GetObject("enchantsDict");
        if(enchantsDictJson != null) {
            retval.enchantsDict = new Dictionary<WealthType, WealthEnchant>();
            foreach (System.Collections.Generic.KeyValuePair<string, JSONValue> kv in enchantsDictJson) {
                // An unparseable key is skipped; an empty key falls back to RUBIES. A repeated decoded
                // key makes Add throw.
                WealthType decodedKey = WealthType.RUBIES;
                try {
                    string decodedName = Utils.DecodeEncodedNonAsciiCharacters(kv.Key);
                    if (decodedName != string.Empty) {
                        decodedKey = (WealthType)System.Enum.Parse(typeof(WealthType), decodedName);
                    }
                }
                catch(Exception ex) {
                    UnityEngine.Debug.LogError("Enum parse error " + ex);
                    continue;
                }
                PintHelper.PushMemberName(decodedKey.ToString());
                var enchant = WealthEnchant.DeserializeJson(kv.Value.Obj);
                PintHelper.PopMemberName();
                retval.enchantsDict.Add(decodedKey, enchant);
            }
        }
        PintHelper.PopMemberName();
        PintHelper.PushMemberName("lastHeartIncrease");
        // Both "lastHeartIncrease" and "LastHeartIncrease" feed the same field through the
        // property, so when both are present the capitalized key, read second, wins. A missing,
        // empty or unparseable value keeps the constructor's UtcNow.
        if (!string.IsNullOrEmpty(source.GetString("lastHeartIncrease"))) {
            try {
                retval.lastHeartIncrease = DateTime.Parse(source.GetString("lastHeartIncrease"));
            }
            catch(System.FormatException) {
                Debug.Log("Wrong date format: " + source.GetString("lastHeartIncrease"));
            }
        }
        PintHelper.PopMemberName();
        PintHelper.PushMemberName("LastHeartIncrease");
        if (!string.IsNullOrEmpty(source.GetString("LastHeartIncrease"))) {
            try {
                retval.LastHeartIncrease = DateTime.Parse(source.GetString("LastHeartIncrease"));
            }
            catch(System.FormatException) {
                Debug.Log("Wrong date format: " + source.GetString("LastHeartIncrease"));
            }
        }
        PintHelper.PopMemberName();
        // Runs only after every member is set, because the override below needs both the loaded
        // enchants set and enchantsDict.
        retval.OnDeserialized();
        return retval;
    }

    public override string Serialize() {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject retval = new JsonObject();
        retval.Add("_t", "ServerSynchronizedWealth");
        PintHelper.PushMemberName("Resources");
        if (Resources != null) {
            JsonObject resourcesJson = new JsonObject();
            foreach (System.Collections.Generic.KeyValuePair<WealthType, pint> kv in Resources) {
                PintHelper.PushMemberName(kv.Key.ToString());
                // Amounts are stored as EncryptForSave() output rather than as plain numbers; this
                // is the form DeserializeJson later hands to pint.Parse.
                resourcesJson.Add(kv.Key.ToString(), kv.Value.EncryptForSave());
                PintHelper.PopMemberName();
            }
            retval.Add("Resources", resourcesJson);
        }
        PintHelper.PopMemberName();
        PintHelper.PushMemberName("enchants");
        if (enchants != null) {
            JSONArray enchantsJson = new JSONArray();
            foreach (WealthType el in enchants) {
                enchantsJson.Add(el.ToString());
            }
            retval.Add("enchants", enchantsJson);
        }
        PintHelper.PopMemberName();
        PintHelper.PushMemberName("enchantsDict");
        if (enchantsDict != null) {
            JsonObject enchantsDictJson = new JsonObject();
            foreach (System.Collections.Generic.KeyValuePair<WealthType, WealthEnchant> kv in enchantsDict) {
                PintHelper.PushMemberName(kv.Key.ToString());
                // A null enchant is skipped, so its key disappears from the saved object.
                if (kv.Value != null) {
                    enchantsDictJson.Add(kv.Key.ToString(), kv.Value.SerializeJson());
                }
                PintHelper.PopMemberName();
            }
            retval.Add("enchantsDict", enchantsDictJson);
        }
        PintHelper.PopMemberName();
        PintHelper.PushMemberName("lastHeartIncrease");
        // The same field is written under both key spellings so that either reader finds it; a
        // default DateTime writes neither.
        if (lastHeartIncrease != default(DateTime)) {
            retval.Add("lastHeartIncrease", System.Convert.ToString(lastHeartIncrease));
        }
        PintHelper.PopMemberName();
        PintHelper.PushMemberName("LastHeartIncrease");
        if (LastHeartIncrease != default(DateTime)) {
            retval.Add("LastHeartIncrease", System.Convert.ToString(LastHeartIncrease));
        }
        PintHelper.PopMemberName();
        return retval;
    }

    /// <summary>
    /// Each type left in the enchants set becomes a WealthEnchant with no expiration, which makes
    /// it permanent. A type already present in enchantsDict from the "enchantsDict" key makes Add
    /// throw ArgumentException. Because the set is cleared afterwards, a later SerializeJson writes
    /// an empty "enchants" array.
    /// </summary>
    public override void OnDeserialized() {
        base.OnDeserialized();
        foreach (var itemType in enchants)
        {
            enchantsDict.Add(itemType, new WealthEnchant());
        }
        enchants.Clear();
    }


    public bool Fits(WealthType resourceType, int value)
    {
        // A missing resource type never fits, even for a value of 0 or less.
        return Resources.ContainsKey(resourceType) && Resources[resourceType] >= value;
    }

    public bool Consume(WealthType resourceType, int value, TransactionType type)
    {
        // Fails without changing anything when the type is missing or the amount is short. For
        // example, with 50 rubies a request of 60 returns false, and a request of 50 leaves 0.
        if (!Resources.ContainsKey(resourceType) || Resources[resourceType] < value)
            return false;

        Resources[resourceType] -= value;
        return true;
    }

    public int Get(WealthType resourceType)
    {
        pint result;
        if (Resources.TryGetValue(resourceType, out result))
            return result;
        else
            return 0;
    }

    public void Set(WealthType resourceType, int amount)
    {
        // Only lives are capped, at Wealth.GetMaxLives(), and nothing raises a negative amount. If
        // the cap is 5, Set(LIVES, 8) stores 5.
        if (resourceType == WealthType.LIVES)
            amount = Mathf.Min(Wealth.GetMaxLives(), amount);

        Resources[resourceType] = amount;
    }

    public bool HasEnchant(WealthType itemType)
    {
        WealthEnchant enchant;
        // An entry without an expiration counts as active. An expired entry stays in the
        // dictionary but reports false.
        if (enchantsDict.TryGetValue(itemType, out enchant))
            return !enchant.Expired();
        return false;
    }

    public DateTime? GetEnchantExpiration(WealthType itemType)
    {
        WealthEnchant enchant;
        // Returns null both for a missing type and for a permanent enchant, so callers cannot tell
        // the two apart from this value alone.
        if (enchantsDict.TryGetValue(itemType, out enchant))
            return enchant.expirationTime;
        return null;
    }

    public void GiveEnchant(WealthType itemType)
    {
        // Adds a permanent enchant only if none exists, so an existing timed enchant keeps its
        // expiration.
        if (!enchantsDict.ContainsKey(itemType))
            enchantsDict.Add(itemType, new WealthEnchant());
    }

    public void GiveEnchant(WealthType itemType, TimeSpan expiresIn)
    {
        WealthEnchant enchant;
        // An existing enchant is extended through Merge; otherwise a new one expires expiresIn
        // from now.
        if (enchantsDict.TryGetValue(itemType, out enchant))
            enchant.Merge(expiresIn);
        else
            enchantsDict.Add(itemType, new WealthEnchant(expiresIn));
    }

    public void RemoveEnchant(WealthType itemType)
    {
        enchantsDict.Remove(itemType);
    }

    /// <summary>
    /// Backing field shared by the LastHeartIncrease property; both JSON keys load into it.
    /// </summary>
    public DateTime lastHeartIncrease;
    public DateTime LastHeartIncrease { get{ return lastHeartIncrease; } set{ lastHeartIncrease = value; } }

    public void AddLocally(WealthType resourceType, int amount, TransactionType txType, DateTime when)
    {
        if (!Resources.ContainsKey(resourceType))
            Resources.Add(resourceType, 0);

        int newAmount = Resources[resourceType] + amount;
        // Clamps at 0 first, then caps lives. With 30 rubies, adding -50 gives -20 and stores 0;
        // with a cap of 5, 4 lives plus 3 stores 5.
        if (newAmount < 0)
            newAmount = 0;

		if (resourceType == WealthType.LIVES) {
			newAmount = Mathf.Min(Wealth.GetMaxLives(), newAmount);
		}
		
        Resources[resourceType] = newAmount;
    }
}


public class WealthEnchant
{
    /// <summary>
    /// Null means the enchant never expires. Set values are local time from DateTime.Now.
    /// </summary>
    public DateTime? expirationTime;

    public WealthEnchant(TimeSpan expiresIn)
    {
        expirationTime = DateTime.Now.Add(expiresIn);
    }

    public WealthEnchant() {}

    public static WealthEnchant Deserialize (string s)
    {
        JsonObject jsonObject = JsonObject.Parse(s);
        return DeserializeJson(jsonObject);
    }

    public static WealthEnchant DeserializeJson(JsonObject source) {
        if (source == null) {
            return null;
        }
        WealthEnchant retval = new WealthEnchant();
        // A missing key gives null. A present but empty value also stays null, and an unparseable
        // one is logged and leaves null.
        if (source.ContainsKey("expirationTime")) {
            if (!string.IsNullOrEmpty(source.GetString("expirationTime"))) {
                try {
                    retval.expirationTime = DateTime.Parse(source.GetString("expirationTime"));
                }
                catch(System.FormatException) {
                    UnityEngine.Debug.Log("Wrong date format: " + source.GetString("expirationTime"));
                }
            }
        }
        else {
            retval.expirationTime = null;
        }
        return retval;
    }

    public string Serialize() {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject retval = new JsonObject();
        retval.Add("_t", "WealthEnchant");
        // Null and a default DateTime are both omitted, so either one loads back as a
        // never-expiring enchant.
        if (expirationTime != null && expirationTime != default(DateTime)) {
            retval.Add("expirationTime", System.Convert.ToString(expirationTime));
        }
        return retval;
    }

    public bool CanExpire()
    {
        return expirationTime != null;
    }

    public bool Expired()
    {
        return CanExpire() && expirationTime < DateTime.Now;
    }

    public void Merge(TimeSpan expiresIn)
    {
        // A still-running enchant is extended from its current end, while an expired or missing
        // one restarts from now. With 10 minutes left and an expiresIn of 1 hour, the result is 70
        // minutes from now. With 2 hours left it is 3 hours from now, and for an enchant that
        // expired 5 minutes ago it is 1 hour from now.
        if (expirationTime == null ||
            DateTime.Now.Add(expiresIn) > expirationTime.Value)
        {
            if (expirationTime != null && expirationTime.Value > DateTime.Now)
                expirationTime = expirationTime.Value.Add(expiresIn);
            else
                expirationTime = DateTime.Now.Add(expiresIn);
        }
        else
        {
            expirationTime = expirationTime.Value.Add(expiresIn);
        }
    }
}

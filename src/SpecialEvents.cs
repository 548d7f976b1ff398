/*
 * Defines timed special events read from and written to JSON. A base event carries an id, type,
 * game id, place and a millisecond active window, and challenge, video ad and sale variants add
 * their own settings. Each class has its own static DeserializeJson, hidden with new, that reads
 * both its own fields and every base field, so the caller must pick the class that matches the
 * event. Serialize is an override, so calling it through a SpecialEvent reference still reaches
 * the concrete class's SerializeJson and its _t tag. The XmlInclude attributes let XmlSerializer
 * handle the subclasses inside arrays typed by a base class.
 */
using Boomlagoon.JSON;
using System;
using System.Xml.Serialization;
using UnityEngine;

[XmlInclude(typeof (ChallengeEvent))]//ignore warning, it is required for correct deserializing with polymorph arrays
[XmlInclude(typeof (VideoAdEvent))]//ignore warning, it is required for correct deserializing with polymorph arrays
[XmlInclude(typeof (SaleEvent))]//ignore warning, it is required for correct deserializing with polymorph arrays
public class SpecialEvent : RequestDecoder<SpecialEvent>
    {
// This is the first half of the auto-generated code:

    public static SpecialEvent Deserialize(string s)
    {
return DeserializeJson(JsonObject.Parse(s));
    }

    /// <summary>
    /// Returns null for a null source. The object is fully filled before OnDeserialized runs, so
    /// any work there sees every field set.
    /// </summary>
    public static SpecialEvent DeserializeJson(JsonObject source)
    {
if ( source == null )
{
    return null;
}

var o = new SpecialEvent();
o.id = source.GetLong("id");
        // SALE_POPUP is the fallback when eventType is blank or fails to parse, and the error is
        // only logged; every subclass repeats this default.
        o.eventType = SpecialEventType.SALE_POPUP;
        try
        {
            string decodedValue = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("eventType"));
            if ( decodedValue != string.Empty )
            {
                o.eventType = (SpecialEventType)Enum.Parse(typeof(SpecialEventType), decodedValue);
            }
        }
        catch ( Exception ex )
        {
            UnityEngine.Debug.LogError("Enum parse error " + ex);
        }
o.gameId = source.GetString("gameId");
o.startFrom = source.GetLong("startFrom");
o.startTo = source.GetLong("startTo");
o.place = source.GetString("place");
o.OnDeserialized();
return o;
    }

    public override string Serialize()
    {
return SerializeJson().ToString();
    }

    /// <summary>
    /// A plain SpecialEvent is written with the SpecialEvent tag; each subclass writes its own tag
    /// instead.
    /// </summary>
    public JsonObject SerializeJson()
    {
var o = new JsonObject();
o.Add("_t", "SpecialEvent");
if ( this.id != 0 )
{
    o.Add("id", this.id);
}
// eventType is always written, even at its default, while the other fields are left out when null
// or zero.
o.Add("eventType", Utils.EncodeNonAsciiCharacters(eventType.ToString()));
if ( this.gameId != null )
{
    o.Add("gameId", this.gameId);
}
if ( this.startFrom != 0 )
{
    o.Add("startFrom", this.startFrom);
}
if ( this.startTo != 0 )
{
    o.Add("startTo", this.startTo);
}
if ( this.place != null )
{
    o.Add("place", this.place);
}
return o;
    }
// This is the manually added part of the class:
    public long id;
    public SpecialEventType eventType;
    public string gameId;
    public long startFrom;
    public long startTo;
    public string place;

    /// <summary>
    /// Active means startFrom &lt;= now &lt;= startTo in Unix milliseconds, so a startTo of 0 reads
    /// as expired.
    /// </summary>
    public bool Active()
    {
        return !Expired() && !NotStarted();
    }

    public bool Expired()
    {
        return startTo < Utils.UnixTimeMillis();
    }

    /// <summary>
    /// Expired and NotStarted each read the clock separately, so Active compares against two
    /// readings taken moments apart.
    /// </summary>
    public bool NotStarted()
    {
        return startFrom > Utils.UnixTimeMillis();
    }
    }

[XmlInclude(typeof (VideoAdEvent))]//ignore warning, it is required for correct deserializing with polymorphs
[XmlInclude(typeof (SaleEvent))]//ignore warning, it is required for correct deserializing with polymorphs
public class ChallengeEvent : SpecialEvent
    {
// This is the first half of the auto-generated code:

    public static new ChallengeEvent Deserialize(string s)
    {
return DeserializeJson(JsonObject.Parse(s));
    }

    /// <summary>
    /// Reads the challenge settings first and then repeats the base field reads, because
    /// SpecialEvent.DeserializeJson builds a SpecialEvent and cannot fill this subclass.
    /// </summary>
    public static new ChallengeEvent DeserializeJson(JsonObject source)
    {
if ( source == null )
{
    return null;
}

var o = new ChallengeEvent();
// The long from JSON is cast to int unchecked, so a value outside the int range keeps only its low
// 32 bits.
o.levels = (int)source.GetLong("levels");
        // RUBIES is the fallback reward type when the stored name is blank or does not parse.
        o.rewardType = RewardType.RUBIES;
        try
        {
            string decodedValue = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("rewardType"));
            if ( decodedValue != string.Empty )
            {
                o.rewardType = (RewardType)Enum.Parse(typeof(RewardType), decodedValue);
            }
        }
        catch ( Exception ex )
        {
            UnityEngine.Debug.LogError("Enum parse error " + ex);
        }
o.rewardAmount = (int)source.GetLong("rewardAmount");
o.durationHours = (int)source.GetLong("durationHours");
o.id = source.GetLong("id");
        o.eventType = SpecialEventType.SALE_POPUP;
        try
        {
            string decodedValue = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("eventType"));
            if ( decodedValue != string.Empty )
            {
                o.eventType = (SpecialEventType)Enum.Parse(typeof(SpecialEventType), decodedValue);
            }
        }
        catch ( Exception ex )
        {
            UnityEngine.Debug.LogError("Enum parse error " + ex);
        }
o.gameId = source.GetString("gameId");
o.startFrom = source.GetLong("startFrom");
o.startTo = source.GetLong("startTo");
o.place = source.GetString("place");
o.OnDeserialized();
return o;
    }

    public override string Serialize()
    {
return SerializeJson().ToString();
    }

    /// <summary>
    /// Hides the base SerializeJson, so a call made through a SpecialEvent-typed variable writes
    /// only the base fields under the SpecialEvent tag; Serialize reaches this method because it is
    /// virtual.
    /// </summary>
    public new JsonObject SerializeJson()
    {
var o = new JsonObject();
o.Add("_t", "ChallengeEvent");
if ( this.levels != 0 )
{
    o.Add("levels", this.levels);
}
// rewardType is always written, while levels, rewardAmount and durationHours are left out when
// zero.
o.Add("rewardType", Utils.EncodeNonAsciiCharacters(rewardType.ToString()));
if ( this.rewardAmount != 0 )
{
    o.Add("rewardAmount", this.rewardAmount);
}
if ( this.durationHours != 0 )
{
    o.Add("durationHours", this.durationHours);
}
if ( this.id != 0 )
{
    o.Add("id", this.id);
}
o.Add("eventType", Utils.EncodeNonAsciiCharacters(eventType.ToString()));
if ( this.gameId != null )
{
    o.Add("gameId", this.gameId);
}
if ( this.startFrom != 0 )
{
    o.Add("startFrom", this.startFrom);
}
if ( this.startTo != 0 )
{
    o.Add("startTo", this.startTo);
}
if ( this.place != null )
{
    o.Add("place", this.place);
}
return o;
    }
// This is the manually added part of the class:
    public int levels;
    /// <summary>
    /// These fields exist only on ChallengeEvent and come before the base fields in its JSON.
    /// </summary>
    public RewardType rewardType;
    public int rewardAmount;
    public int durationHours;
    }

[XmlInclude(typeof (SaleEvent))]//ignore warning, it is required for correct deserializing with polymorph arrays
public class VideoAdEvent : SpecialEvent
    {
// This is the first half of the auto-generated code:

    public static new VideoAdEvent Deserialize(string s)
    {
return DeserializeJson(JsonObject.Parse(s));
    }

    /// <summary>
    /// Reads the ad settings, falling back to RUBIES for rewardType and None for adType when a name
    /// is blank or does not parse, then reads the base fields. timesShown is not read.
    /// </summary>
    public static new VideoAdEvent DeserializeJson(JsonObject source)
    {
if ( source == null )
{
    return null;
}

var o = new VideoAdEvent();
// cooldownSeconds, both limits and showPeriod are narrowed from long to int by the same unchecked
// cast.
o.cooldownSeconds = (int)source.GetLong("cooldownSeconds");
        o.rewardType = RewardType.RUBIES;
        try
        {
            string decodedValue = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("rewardType"));
            if ( decodedValue != string.Empty )
            {
                o.rewardType = (RewardType)Enum.Parse(typeof(RewardType), decodedValue);
            }
        }
        catch ( Exception ex )
        {
            UnityEngine.Debug.LogError("Enum parse error " + ex);
        }
o.rewardAmount = (int)source.GetLong("rewardAmount");
o.rewardName = source.GetString("rewardName");
o.limitPerDay = (int)source.GetLong("limitPerDay");
o.limitAtOnce = (int)source.GetLong("limitAtOnce");
o.showPeriod = (int)source.GetLong("showPeriod");
        // AdType.None is the fallback when adType is blank or does not parse.
        o.adType = AdType.None;
        try
        {
            string decodedValue = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("adType"));
            if ( decodedValue != string.Empty )
            {
                o.adType = (AdType)Enum.Parse(typeof(AdType), decodedValue);
            }
        }
        catch ( Exception ex )
        {
            UnityEngine.Debug.LogError("Enum parse error " + ex);
        }
o.data = source.GetString("data");
o.id = source.GetLong("id");
        o.eventType = SpecialEventType.SALE_POPUP;
        try
        {
            string decodedValue = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("eventType"));
            if ( decodedValue != string.Empty )
            {
                o.eventType = (SpecialEventType)Enum.Parse(typeof(SpecialEventType), decodedValue);
            }
        }
        catch ( Exception ex )
        {
            UnityEngine.Debug.LogError("Enum parse error " + ex);
        }
o.gameId = source.GetString("gameId");
o.startFrom = source.GetLong("startFrom");
o.startTo = source.GetLong("startTo");
o.place = source.GetString("place");
o.OnDeserialized();
return o;
    }

    public override string Serialize()
    {
return SerializeJson().ToString();
    }

    public new JsonObject SerializeJson()
    {
var o = new JsonObject();
o.Add("_t", "VideoAdEvent");
if ( this.cooldownSeconds != 0 )
{
    o.Add("cooldownSeconds", this.cooldownSeconds);
}
o.Add("rewardType", Utils.EncodeNonAsciiCharacters(rewardType.ToString()));
if ( this.rewardAmount != 0 )
{
    o.Add("rewardAmount", this.rewardAmount);
}
if ( this.rewardName != null )
{
    o.Add("rewardName", this.rewardName);
}
if ( this.limitPerDay != 0 )
{
    o.Add("limitPerDay", this.limitPerDay);
}
if ( this.limitAtOnce != 0 )
{
    o.Add("limitAtOnce", this.limitAtOnce);
}
if ( this.showPeriod != 0 )
{
    o.Add("showPeriod", this.showPeriod);
}
// adType is always written, like the other enum fields.
o.Add("adType", Utils.EncodeNonAsciiCharacters(adType.ToString()));
if ( this.data != null )
{
    o.Add("data", this.data);
}
if ( this.id != 0 )
{
    o.Add("id", this.id);
}
o.Add("eventType", Utils.EncodeNonAsciiCharacters(eventType.ToString()));
if ( this.gameId != null )
{
    o.Add("gameId", this.gameId);
}
if ( this.startFrom != 0 )
{
    o.Add("startFrom", this.startFrom);
}
if ( this.startTo != 0 )
{
    o.Add("startTo", this.startTo);
}
if ( this.place != null )
{
    o.Add("place", this.place);
}
return o;
    }
// This is the manually added part of the class:
    public int cooldownSeconds;
    public RewardType rewardType;
    public int rewardAmount;
    public string rewardName;
    public int limitPerDay;
    public int limitAtOnce;
    public int showPeriod;
    public AdType adType;
    public string data;
    /// <summary>
    /// Kept only in memory. Neither DeserializeJson nor SerializeJson touches it, so it is 0 on
    /// every freshly loaded copy.
    /// </summary>
    internal int timesShown;
    }

[XmlInclude(typeof (VideoAdEvent))]//ignore warnings, it is required for correct deserializing with polymorphs
[XmlInclude(typeof (ChallengeEvent))]//ignore warnings, it is required for correct deserializing with polymorphs
    public class SaleEvent : SpecialEvent
    {
// This is the first half of the auto-generated code:

    public static new SaleEvent Deserialize(string s)
    {
return DeserializeJson(JsonObject.Parse(s));
    }

    public static new SaleEvent DeserializeJson(JsonObject source)
    {
if ( source == null )
{
    return null;
}

// Reads the trigger and offer strings, cooldown and duration, then the base fields; the two
// strings are stored as raw text and not parsed here.
var o = new SaleEvent();
o.triggerData = source.GetString("triggerData");
o.offerData = source.GetString("offerData");
o.cooldownHours = (int)source.GetLong("cooldownHours");
o.durationHours = (int)source.GetLong("durationHours");
o.id = source.GetLong("id");
        o.eventType = SpecialEventType.SALE_POPUP;
        try
        {
            string decodedValue = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("eventType"));
            if ( decodedValue != string.Empty )
            {
                o.eventType = (SpecialEventType)Enum.Parse(typeof(SpecialEventType), decodedValue);
            }
        }
        catch ( Exception ex )
        {
            UnityEngine.Debug.LogError("Enum parse error " + ex);
        }
o.gameId = source.GetString("gameId");
o.startFrom = source.GetLong("startFrom");
o.startTo = source.GetLong("startTo");
o.place = source.GetString("place");
o.OnDeserialized();
return o;
    }

    public override string Serialize()
    {
return SerializeJson().ToString();
    }

    /// <summary>
    /// Writes the SaleEvent tag, then only non-null strings and non-zero numbers, with eventType
    /// always included.
    /// </summary>
    public new JsonObject SerializeJson()
    {
var o = new JsonObject();
o.Add("_t", "SaleEvent");
if ( this.triggerData != null )
{
    o.Add("triggerData", this.triggerData);
}
if ( this.offerData != null )
{
    o.Add("offerData", this.offerData);
}
if ( this.cooldownHours != 0 )
{
    o.Add("cooldownHours", this.cooldownHours);
}
if ( this.durationHours != 0 )
{
    o.Add("durationHours", this.durationHours);
}
if ( this.id != 0 )
{
    o.Add("id", this.id);
}
o.Add("eventType", Utils.EncodeNonAsciiCharacters(eventType.ToString()));
if ( this.gameId != null )
{
    o.Add("gameId", this.gameId);
}
if ( this.startFrom != 0 )
{
    o.Add("startFrom", this.startFrom);
}
if ( this.startTo != 0 )
{
    o.Add("startTo", this.startTo);
}
if ( this.place != null )
{
    o.Add("place", this.place);
}
return o;
    }
// This is the manually added part of the class:
    public string triggerData;
    public string offerData;
    public int cooldownHours;
    public int durationHours;
    }

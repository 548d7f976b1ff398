/*
 * Describes a price offer that maps one purchase kind to another for a game, is active only
 * between two millisecond timestamps, and is converted to and from JSON.
 */
using Boomlagoon.JSON;
using System;
using System.Xml.Serialization;
using UnityEngine;

public class CustomPrice : RequestDecoder<CustomPrice>
    {
// This is the first half of the auto-generated code:

    public static CustomPrice Deserialize(string s)
    {
return DeserializeJson(JsonObject.Parse(s));
    }

    public static CustomPrice DeserializeJson(JsonObject source)
    {
if ( source == null )
{
    return null;
}

var o = new CustomPrice();
        // Both product ids fall back to None when the stored name is blank or does not parse; the
        // parse error is logged and not rethrown.
        o.originProductId = PurchaseKind.None;
        try
        {
            string decodedValue = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("originProductId"));
            if ( decodedValue != string.Empty )
            {
                o.originProductId = (PurchaseKind)Enum.Parse(typeof(PurchaseKind), decodedValue);
            }
        }
        catch ( Exception ex )
        {
            UnityEngine.Debug.LogError("Enum parse error " + ex);
        }
        o.targetProductId = PurchaseKind.None;
        try
        {
            string decodedValue = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("targetProductId"));
            if ( decodedValue != string.Empty )
            {
                o.targetProductId = (PurchaseKind)Enum.Parse(typeof(PurchaseKind), decodedValue);
            }
        }
        catch ( Exception ex )
        {
            UnityEngine.Debug.LogError("Enum parse error " + ex);
        }
o.gameId = source.GetString("gameId");
o.startFrom = source.GetLong("startFrom");
o.startTo = source.GetLong("startTo");
o.OnDeserialized();
return o;
    }

    public override string Serialize()
    {
return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
var o = new JsonObject();
o.Add("_t", "CustomPrice");
// The product ids are always written, even when None, while the other fields are left out when
// null or zero.
o.Add("originProductId", Utils.EncodeNonAsciiCharacters(originProductId.ToString()));
o.Add("targetProductId", Utils.EncodeNonAsciiCharacters(targetProductId.ToString()));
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
return o;
    }
// This is the manually added part of the class:
    public PurchaseKind originProductId;
    public PurchaseKind targetProductId;
    public string gameId;
    public long startFrom;
    public long startTo;

    /// <summary>
    /// Times are compared with Utils.UnixTimeMillis, so startFrom and startTo are in milliseconds.
    /// A startTo of 0 lies below the clock, so such an offer counts as expired.
    /// </summary>
    public bool Expired()
    {
        return startTo < Utils.UnixTimeMillis();
    }

    public bool NotStarted()
    {
        return startFrom > Utils.UnixTimeMillis();
    }    
    
    /// <summary>
    /// Both ends are inclusive. With startFrom 1000, startTo 5000 and a clock of 5000 the offer is
    /// active; at 5001 it is expired.
    /// </summary>
    public bool Active()
    {
        return !Expired() && !NotStarted();
    }
    }

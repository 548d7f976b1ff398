/*
 * Holds one sale trigger (a zone and its percent chance) and converts it to and from JSON. The
 * zone defaults to WIN when the name is empty or unknown, and a zero chance is left out of the
 * output.
 */
using Boomlagoon.JSON;
using System;
using UnityEngine;

public class TriggerData {
    public SpecialSaleZone place;
    public int chance;

    #region Serialization

    public static TriggerData Deserialize( string s ) {
        return DeserializeJson( JsonObject.Parse( s ) );
    }

    public static TriggerData DeserializeJson( JsonObject source ) {
        if ( source == null ) {
            return null;
        }
        TriggerData o = new TriggerData();
        o.place = SpecialSaleZone.WIN;
        try {
            string s = Utils.DecodeEncodedNonAsciiCharacters( source.GetString( "place" ) );
            if ( s != string.Empty ) {
                o.place = (SpecialSaleZone)Enum.Parse( typeof( SpecialSaleZone ), s );
            }
        } catch ( Exception e ) {
            Debug.LogError( "Enum parse error " + e );
        }
        // Stored as a whole percentage; SpecialSaleManager scales it by 0.01.
        o.chance = (int)source.GetLong( "chance" );
        return o;
    }

    public string Serialize() {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson() {
        JsonObject obj = new JsonObject();
        // Type tag; DeserializeJson does not read it.
        obj.Add( "_t", "TriggerData" );
        // The zone name goes through the same non-ASCII encoding that DeserializeJson decodes.
        obj.Add( "place", Utils.EncodeNonAsciiCharacters( place.ToString() ) );
        if ( chance != 0 ) {
            obj.Add( "chance", chance );
        }
        return obj;
    }

    #endregion Serialization
}

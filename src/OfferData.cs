/*
 * Holds one special-sale offer (a weight, a source and a target purchase kind, optional rewards
 * and an image address) and converts it to and from JSON. Enum fields are stored as their names,
 * passed through the non-ASCII encode and decode helpers. The downloaded Image texture is kept
 * only in memory and is never written out.
 */
using Boomlagoon.JSON;
using System;
using System.Collections.Generic;
using UnityEngine;

public class OfferData {
    #region Properties


    /// <summary>
    /// Weight used when SpecialSaleManager picks among offers.
    /// </summary>
    public int chance;
    public PurchaseKind originProductId;
    public PurchaseKind targetProductId;
    public List<Reward> rewards;
    public string imageUrl;
	
	// Don't serialize this:
	internal Texture2D Image { get; set; }
	
    #endregion Properties

    #region Serialization

    public static OfferData Deserialize( string s ) {
        return DeserializeJson( JsonObject.Parse( s ) );
    }

    public static OfferData DeserializeJson( JsonObject source ) {
        if ( source == null ) {
            return null;
        }
        OfferData o = new OfferData();
		
		// Read as a long and narrowed to int; values outside the int range wrap.
		o.chance = (int)source.GetLong( "chance" );
		
        // Stays None when the field is an empty string or names no PurchaseKind member. Parse
        // failures are logged, not thrown.
        o.originProductId = PurchaseKind.None;
        try {
            string s = Utils.DecodeEncodedNonAsciiCharacters( source.GetString( "originProductId" ) );
            if ( s != string.Empty ) {
                o.originProductId = (PurchaseKind)Enum.Parse( typeof( PurchaseKind ), s );
            }
        } catch ( Exception e ) {
            Debug.LogError( "Enum parse error " + e );
        }
		
        o.targetProductId = PurchaseKind.None;
        try {
            string s = Utils.DecodeEncodedNonAsciiCharacters( source.GetString( "targetProductId" ) );
            if ( s != string.Empty ) {
                o.targetProductId = (PurchaseKind)Enum.Parse( typeof( PurchaseKind ), s );
            }
        } catch ( Exception e ) {
            Debug.LogError( "Enum parse error " + e );
        }
		
        JSONArray jsonRewards = source.GetArray( "rewards" );
        if ( jsonRewards != null ) {
            // If the array is absent, rewards stays null, which SpecialSaleManager treats as no
            // rewards. Each element is passed to Reward.DeserializeJson as it is.
            o.rewards = new List<Reward>();
            foreach ( JSONValue jr in jsonRewards ) {
                Reward reward = Reward.DeserializeJson( jr.Obj );
                o.rewards.Add( reward );
            }
        }

        o.imageUrl = source.GetString( "imageUrl" );
		
        return o;
    }

    public string Serialize() {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson() {
        JsonObject obj = new JsonObject();
		
        // Type tag; DeserializeJson does not read it.
        obj.Add ( "_t", "OfferData" );
		
		// A zero chance is left out of the output.
		if ( chance != 0 ) {
	        obj.Add ( "chance", chance );
		}
		
        obj.Add( "originProductId", Utils.EncodeNonAsciiCharacters( originProductId.ToString() ) );
        obj.Add( "targetProductId", Utils.EncodeNonAsciiCharacters( targetProductId.ToString() ) );
        if ( rewards != null ) {
            var arr = new JSONArray();
            foreach ( Reward r in rewards ) {
                if ( r != null ) {
                    arr.Add( r.SerializeJson() );
                } else {
                    // Null rewards are written as JSON nulls, so the list keeps its length and
                    // positions.
                    arr.Add( new JSONValue( (JsonObject)null ) );
                }
            }
            obj.Add( "rewards", arr );
        }
        
        // imageUrl is written only when it is set.
        if ( imageUrl != null ) {
            obj.Add( "imageUrl", imageUrl );
        }
		
        return obj;
    }

    #endregion Serialization
}

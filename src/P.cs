/*
 * Converts a payload of two lists, GiftResponse entries and BonusResponse entries, plus the
 * integer sl, to and from JSON. DeserializeJson builds each list element by element with the
 * element type's own DeserializeJson and then calls OnDeserialized. SerializeJson writes a "_t"
 * tag of "P" and then each element's own JSON in list order.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;

public class P : RequestDecoder<P>
{
    /// <summary>
    /// Stays null when the JSON has no gifts array, so readers must check for null as well as for
    /// an empty list.
    /// </summary>
    public List<GiftResponse> gifts;
    public int sl;

    /// <summary>
    /// Like gifts, this is null when the JSON lacks a bonuses array, while an empty array gives an
    /// empty list.
    /// </summary>
    public List<BonusResponse> bonuses;

    public P()
    {
    }

    public static new P Deserialize(string s)
    {
        JsonObject jsonObject = JsonObject.Parse(s);
        return P.DeserializeJson(jsonObject);
    }

    public static new P DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
            return null;
        }

        P p = new P();
        JSONArray array = source.GetArray("gifts");
        if (array != null)
        {
            p.gifts = new List<GiftResponse>();
            foreach (JSONValue jsonValue in array)
            {
                GiftResponse item = GiftResponse.DeserializeJson(jsonValue.Obj);
                p.gifts.Add(item);
            }
        }
        // Read as long and cast to int unchecked; SerializeJson leaves sl out when it is zero.
        p.sl = (int)source.GetLong("sl");
        JSONArray array2 = source.GetArray("bonuses");
        if (array2 != null)
        {
            p.bonuses = new List<BonusResponse>();
            foreach (JSONValue jsonValue2 in array2)
            {
                BonusResponse item2 = BonusResponse.DeserializeJson(jsonValue2.Obj);
                p.bonuses.Add(item2);
            }
        }
        p.OnDeserialized();
        return p;
    }

    public override string Serialize()
    {
        JsonObject obj = this.SerializeJson();
        return obj.ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject jsonObject = new JsonObject();
        jsonObject.Add("_t", new JSONValue("P"));
        if (this.gifts != null)
        {
            JSONArray jsonarray = new JSONArray();
            foreach (GiftResponse giftResponse in this.gifts)
            {
                if (giftResponse != null)
                {
                    jsonarray.Add(new JSONValue(giftResponse.SerializeJson()));
                }
                else
                {
                    // A null list entry is written as JSON null, keeping each array's length and
                    // order.
                    jsonarray.Add(new JSONValue((JsonObject)null));
                }
            }
            jsonObject.Add("gifts", new JSONValue(jsonarray));
        }
        if (this.sl != 0)
        {
            jsonObject.Add("sl", new JSONValue((long)this.sl));
        }
        if (this.bonuses != null)
        {
            JSONArray jsonarray2 = new JSONArray();
            foreach (BonusResponse bonusResponse in this.bonuses)
            {
                if (bonusResponse != null)
                {
                    jsonarray2.Add(new JSONValue(bonusResponse.SerializeJson()));
                }
                else
                {
                    jsonarray2.Add(new JSONValue((JsonObject)null));
                }
            }
            jsonObject.Add("bonuses", new JSONValue(jsonarray2));
        }
        return jsonObject;
    }
}

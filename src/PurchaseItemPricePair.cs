/*
 * Binds a PurchaseKind to an ItemPrice and serializes the pair as JSON, nesting the price as a
 * child object that is produced and read by ItemPrice's own JSON methods.
 */
using Boomlagoon.JSON;
using System;

[System.Serializable()]
public class PurchaseItemPricePair {
    public PurchaseKind purchaseKind;

    public ItemPrice value;

    public PurchaseItemPricePair () {
    }

    public static PurchaseItemPricePair Deserialize (string s) {
        JsonObject jsonObject = JsonObject.Parse(s);
        return DeserializeJson(jsonObject);
    }

    public static PurchaseItemPricePair DeserializeJson(JsonObject source) {
        if (source == null) {
            return null;
        }
        PurchaseItemPricePair retval = new PurchaseItemPricePair();
        // PurchaseKind.None remains when the name is empty or cannot be parsed, and the error is
        // logged.
        retval.purchaseKind = PurchaseKind.None;
        try {
            string decodedName = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("purchaseKind"));
            if (decodedName != string.Empty) {
                retval.purchaseKind = (PurchaseKind)System.Enum.Parse(typeof(PurchaseKind), decodedName);
            }
        }
        catch(Exception ex) {
            UnityEngine.Debug.LogError("Enum parse error " + ex);
        }
        // If the "value" object is absent, value stays null. SerializeJson then omits it, so a
        // null price survives a round trip.
        var valueJson = source.GetObject("value");
        if(valueJson != null) {
            retval.value = ItemPrice.DeserializeJson(valueJson);
        }
        return retval;
    }

    public string Serialize() {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject retval = new JsonObject();
        // purchaseKind is written even when it is None.
        retval.Add("purchaseKind", Utils.EncodeNonAsciiCharacters(purchaseKind.ToString()));
        if (value != null) {
            retval.Add("value", value.SerializeJson());
        }
        return retval;
    }
}

/*
 * Describes one purchasable offer: local and USD prices, base and bonus ruby amounts, product id,
 * flags, discount and purchase type, with JSON conversion in both directions. Numeric and boolean
 * fields are written only when they differ from their defaults, while purchaseType is always
 * written by name. GetValue gives the total rubies the offer grants.
 */
using Boomlagoon.JSON;
using System;

[Serializable()]
public class ItemPrice {
    public float price;
    public int baseRubies;
    public int bonusRubies;
    public float priceUsd;
    public int productId;
    public bool hidden;
    public int discount;
    public bool givesNoAds;
    public PurchaseType purchaseType;

    public ItemPrice () {
    }

    /// <summary>
    /// Leaves discount at zero; ConstructWithDiscount is the path that sets it.
    /// </summary>
    public ItemPrice (float price, int baseRubies, int bonusRubies, float priceUsd, int productId = 0, bool hidden = false, bool givesNoAds = false, PurchaseType type = PurchaseType.PAY) {
		this.price = price;
		this.baseRubies = baseRubies;
		this.bonusRubies = bonusRubies;
		this.priceUsd = priceUsd;
		this.productId = productId;
		this.hidden = hidden;
		this.givesNoAds = givesNoAds;
        this.purchaseType = type;
	}

    public static ItemPrice Deserialize (string s) {
        JsonObject jsonObject = JsonObject.Parse(s);
        return DeserializeJson(jsonObject);
    }

    public static ItemPrice DeserializeJson (JsonObject source) {
        if(source == null) {
            return null;
        }
        ItemPrice retval = new ItemPrice();
        // A NaN from GetNumber is discarded, which leaves price at 0. The same guard applies to
        // priceUsd.
        float price = (float)source.GetNumber("price");
        if(!float.IsNaN(price)) {
            retval.price = price;
        }
        retval.baseRubies = (int)source.GetLong("baseRubies");
        retval.bonusRubies = (int)source.GetLong("bonusRubies");
        float priceUsd = (float)source.GetNumber("priceUsd");
        if(!float.IsNaN(priceUsd)) {
            retval.priceUsd = priceUsd;
        }
        retval.productId = (int)source.GetLong("productId");
        retval.hidden = source.GetBoolean("hidden");
        retval.discount = (int)source.GetLong("discount");
        retval.givesNoAds = source.GetBoolean("givesNoAds");
        // PAY stays when the name is empty or Enum.Parse rejects it. The failure is logged instead
        // of thrown.
        retval.purchaseType = PurchaseType.PAY;
        try {
            string decodedName = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("purchaseType"));
            if (decodedName != string.Empty) {
                retval.purchaseType = (PurchaseType)System.Enum.Parse(typeof(PurchaseType), decodedName);
            }
        }
        catch(Exception ex) {
            UnityEngine.Debug.LogError("Enum parse error " + ex);
        }
        return retval;
    }

    public string Serialize() {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson() {
        JsonObject retval = new JsonObject();
        // Comparing floats to 0 with != means a price of exactly 0 is dropped, while any nonzero
        // value, however small, is written.
        if (price != default(float)) {
            retval.Add("price", price);
        }
        if (baseRubies != default(int)) {
            retval.Add("baseRubies", baseRubies);
        }
        if (bonusRubies != default(int)) {
            retval.Add("bonusRubies", bonusRubies);
        }
        if (priceUsd != default(float)) {
            retval.Add("priceUsd", priceUsd);
        }
        if (productId != default(int)) {
            retval.Add("productId", productId);
        }
        if (hidden != default(bool)) {
            retval.Add("hidden", hidden);
        }
        if (discount != default(int)) {
            retval.Add("discount", discount);
        }
        if (givesNoAds != default(bool)) {
            retval.Add("givesNoAds", givesNoAds);
        }
        retval.Add("purchaseType", Utils.EncodeNonAsciiCharacters(purchaseType.ToString()));
        return retval;
    }

    /// <summary>
    /// The object initializer runs after the constructor, so discount is assigned on top of the
    /// otherwise identical instance the constructor builds.
    /// </summary>
    public static ItemPrice ConstructWithDiscount(float price, int baseRubies, int bonusRubies, float priceUsd, int discount, int productId = 0, bool hidden = false, bool givesNoAds = false, PurchaseType type = PurchaseType.PAY) {
        return new ItemPrice(price, baseRubies, bonusRubies, priceUsd, productId, hidden, givesNoAds, type)
        {
            discount = discount,
        };
    }

    /// <summary>
    /// Sum of base and bonus rubies, so 100 base and 20 bonus give 120. The discount field does not
    /// take part.
    /// </summary>
    public int GetValue() {
		return baseRubies + bonusRubies;
	}
}

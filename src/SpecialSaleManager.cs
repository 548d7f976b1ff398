/*
 * Runs time-limited special sale offers. SetConfig parses per-zone trigger chances and weighted
 * offers from a SaleEvent and starts the image downloads. Trigger rolls the zone's chance. Outside
 * any active or cooldown window, it then picks an offer, saves it with its end and cooldown times
 * in PlayerPrefs, and shows a popup. The offer and the times are reloaded lazily from PlayerPrefs,
 * so a sale lasts across restarts, and buying the target product ends the sale early and starts
 * the cooldown.
 */
using Boomlagoon.JSON;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpecialSaleManager : MonoBehaviour
{

    SaleEvent config;
    Dictionary<SpecialSaleZone, float> zoneChances;
    WeightedChance offers;
    OfferData activeOffer;

    /// <summary>
    /// Deadlines in Unix seconds. Zero means not yet loaded from PlayerPrefs; see ActiveTill and
    /// CooldownTill.
    /// </summary>
    int activeTill;
    int cooldownTill;

    const string PREFS_ACTIVE = "SpecialSaleActive";
    const string PREFS_COOLDOWN = "SpecialSaleCooldown";
    const string PREFS_OFFER = "SpecialSaleOffer";
	
    bool debug = true;

    private static SpecialSaleManager instance;
    /// <summary>
    /// Finds an existing component, or else creates a hidden, persistent GameObject to host one, so
    /// the static calls need no instance placed in a scene.
    /// </summary>
    private static SpecialSaleManager Instance
    {
        get
        {
            if ( instance == null )
                instance = (SpecialSaleManager)FindObjectOfType( typeof( SpecialSaleManager ) );
            if ( !instance )
            {
                GameObject go = new GameObject();
                go.hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector;
                instance = go.AddComponent<SpecialSaleManager>();
                go.name = "SpecialSaleManager";

                DontDestroyOnLoad( go );
            }
            return instance;
        }
    }

    #region Offer access

    public static OfferData ActiveOffer() {
        if (!Instance.IsActive()) {
            return null;
        }
        // After a restart the in-memory offer is null. It is rebuilt from the saved JSON, and its
        // image is fetched again because Image is not serialized.
        if (Instance.activeOffer == null) {
            Instance.activeOffer = OfferData.Deserialize( PlayerPrefs.GetString(PREFS_OFFER) );
            if ( Instance.activeOffer.Image == null ) {
                Instance.StartCoroutine( Instance.DownloadImage( Instance.activeOffer ) );
            }
        }
        return Instance.activeOffer;
    }

    public static string GetOfferPriceLocalized( OfferData offer ) {
        return Payments.GetItemPriceLocalized(offer.targetProductId);
    }

    public static string GetOfferOriginalPriceLocalized( OfferData offer ) {
        return GetOfferOriginalPrice( offer ) + " " + Payments.GetCurrencySymbol();
    }

    /// <summary>
    /// Converts the origin product's value into money at the rate of the product with the lowest
    /// value. Example: origin value 500 and a cheapest product with value 100 costing 0.99 give 500
    /// * 0.99 / 100 = 4.95.
    /// </summary>
    public static float GetOfferOriginalPrice(OfferData offer) {
        KeyValuePair<PurchaseKind, ItemPrice> product;
        if ( !GetLowestProduct( out product ) ) {
            return 0;
        }
        return (float)Payments.GetItemValue( offer.originProductId ) * Payments.GetItemPriceReal( product.Key ) / (float)product.Value.GetValue();
    }

    public static int GetOfferValue(OfferData offer) {
        return Payments.GetItemValue( offer.originProductId );
    }

    public static int GetOfferDiscount(OfferData offer) {
        KeyValuePair<PurchaseKind, ItemPrice> lowestProduct;
        if ( !GetLowestProduct( out lowestProduct ) ) {
           return 0;
        }
        // The discount is the percentage by which the target's price per unit of value undercuts
        // the lowest product's, truncated toward zero. Example: 0.01 against 0.005 gives 50. A
        // higher price per unit gives a negative result.
        float offerPriceRealForValue = Payments.GetItemPriceReal( offer.targetProductId ) / Payments.GetItemValue( offer.targetProductId );
        float pricePerCoin = Payments.GetItemPriceReal( lowestProduct.Key ) / Payments.GetItemValue( lowestProduct.Key );
        float discountLocale = 100f * ( ( pricePerCoin - offerPriceRealForValue ) / pricePerCoin );
        return (int)discountLocale;
    }

    /// <summary>
    /// Picks the price entry with the smallest nonzero GetValue and skips entries whose value is
    /// zero; false means no entry qualified. On ties, the first entry in iteration order is kept.
    /// </summary>
    private static bool GetLowestProduct(out KeyValuePair<PurchaseKind, ItemPrice> lowest) {
        lowest = new KeyValuePair<PurchaseKind, ItemPrice>();
        int minP = 0;
        foreach ( var pair in The.partnerSetup.currentPartnerConfig.prices ) {
            if ( pair.Value.GetValue() == 0 ) {
                continue;
            }
            if ( minP == 0 || minP > pair.Value.GetValue() ) {
                minP = pair.Value.GetValue();
                lowest = pair;
            }
        }
        if ( minP == 0 ) {
            return false;
        }
        return true;
    }

    #endregion Offer access

    #region Timing

    public static void Trigger( SpecialSaleZone zone ) {
        Instance.TriggerInternal(zone);
    }

    private void SetDurationCooldown() {
        int time = Utils.GetUnixTime();
        // Cooldown is counted from the end of the active window. Example: a start at 1000 with a 2
        // h duration and a 24 h cooldown gives activeTill 8200 and cooldownTill 94600.
        activeTill = time + (int)System.TimeSpan.FromHours( config.durationHours ).TotalSeconds;
        cooldownTill = activeTill + (int)System.TimeSpan.FromHours( config.cooldownHours ).TotalSeconds;
        PlayerPrefs.SetInt( PREFS_ACTIVE, activeTill );
        PlayerPrefs.SetInt( PREFS_COOLDOWN, cooldownTill );
		
        // The timer only refreshes the sales button when the window ends; IsActive itself compares
        // against the clock.
        StartCoroutine( DurationTimer( activeTill ) );
    }

    private IEnumerator DurationTimer( int duration ) {
        long seconds = duration - Utils.GetUnixTime();
        if ( seconds <= 0 ) {
            UpdateSalesButton();
            yield break;
        }
        yield return new WaitForSeconds( seconds );
        UpdateSalesButton();
    }

    private void UpdateSalesButton() {
        if ( SpecialSalesButton.onChangedState != null ) {
            SpecialSalesButton.onChangedState();
        }
    }

    private void DisableOffer() {
        // Ends the offer now and counts the cooldown from now, not from the original deadline.
        cooldownTill = Utils.GetUnixTime() + (int)System.TimeSpan.FromHours( config.cooldownHours ).TotalSeconds;
        activeTill = Utils.GetUnixTime();
        PlayerPrefs.SetInt( PREFS_ACTIVE, activeTill );
        PlayerPrefs.SetInt( PREFS_COOLDOWN, cooldownTill );
        UpdateSalesButton();
    }
    
    bool IsActive() {
        bool value = ( ActiveTill() > Utils.GetUnixTime() );
        if ( !value ) {
            Debug.Log( "No active offer found!" );
        }
        return value;
    }

    int ActiveTill() {
        // Zero also marks the value as not loaded. PlayerPrefs.GetInt returns 0 for a missing key,
        // so when no sale is saved, every call reads PlayerPrefs again.
        if ( activeTill == 0 ){
            activeTill = PlayerPrefs.GetInt( PREFS_ACTIVE );
        }
        return activeTill;
    }

    bool IsCooldownActive() {
        // The cooldown counts only once the active window is over.
        return !IsActive() && ( CooldownTill() > Utils.GetUnixTime() );
    }

    int CooldownTill() {
        if ( cooldownTill == 0 ){
            cooldownTill = PlayerPrefs.GetInt( PREFS_COOLDOWN );
        }
        return cooldownTill;
    }
	
	private void TriggerInternal( SpecialSaleZone zone ) {
        if ( debug ) {
            Debug.Log( "Trigger " + zone );
        }
        if ( config == null ) {
			return;
		}
		
        // The gates run in order: config set, no active sale, no cooldown, then the chance roll. A
        // zone with no configured chance has probability 0 and practically never fires, while a
        // chance of 100 always passes.
        if ( IsActive() ) { 
			return;
		}

		if ( IsCooldownActive() ) {
			return;
		}
		
        if ( UnityEngine.Random.value > GetProbability( zone ) ) {
			return;
		}
		
        Debug.Log( "Trigger successful for " + zone );
		
		// ActivateOffer has to run first, because ShowOfferPopup reads activeOffer and
		// SyncSpecialOfferDuration reads the new activeTill.
		ActivateOffer();
		SetDurationCooldown();
        ShowOfferPopup();
	}

    public static void ShowOfferPopup() {
        var offer = ActiveOffer();
        if ( offer == null ) {
            Debug.LogError( "Cannot show Special Offer Popup: no active offer" );
            return;
        }

        if ( SyncSpecialOfferDuration() <= 0 ) {
            Debug.LogError( "Cannot show Special Offer Popup: no time" );
            return;
        }

        StatisticCollector.SendEventHit( "SpecialSale", offer.targetProductId.ToString(), "Display", -1 );
        
        // Popup choice: a downloaded image comes first, then a non-empty reward list, then the
        // plain offer popup. Each popup receives SyncSpecialOfferDuration to read the remaining
        // seconds.
        if ( offer.Image != null ) {
            SpecialOfferTexturePopup.ShowPopup( offer, SyncSpecialOfferDuration );
        } else if ( offer.rewards != null && offer.rewards.Count > 0 ) {
            StarterPackPopup.ShowPopup( offer, SpecialSaleManager.SyncSpecialOfferDuration );
        } else {
            SpecialOfferPopup.ShowPopup( offer, SyncSpecialOfferDuration );
        }
    }

    public static float SyncSpecialOfferDuration() {
        return Instance.ActiveTill() - Utils.GetUnixTime();
    }

    private void ActivateOffer() {
        activeOffer = offers.GetValue();
        // Saved so that ActiveOffer can restore the offer after a restart.
        PlayerPrefs.SetString( PREFS_OFFER, activeOffer.Serialize() );
    }
    
    private float GetProbability( SpecialSaleZone zone ) {
        float value;
        if (zoneChances.TryGetValue(zone, out value)) {
            return value;
        }
        return 0f;
    }
    #endregion Timing

    public static void SetConfig( SaleEvent specialEvent ) {
        Instance.SetConfigInternal( specialEvent );
    }

    public static bool OnPurchaseGiveRewards(PurchaseKind type) {
        var offer = ActiveOffer();
        if ( offer == null ) {
            return false;
        }
        if ( offer.targetProductId != type ) {
            return false;
        }
        if ( offer.rewards == null || offer.rewards.Count == 0 ) {
            return false;
        }

        foreach ( var reward in offer.rewards ) {
            Debug.Log( "BUYING @ SPECIAL OFFER: give reward " + reward );
            RewardHelper.Process( reward, 1 );
        }
        return true;
    }

    public static void OnPurchaseMade( PurchaseKind type ) {
        var offer = ActiveOffer();
        if ( offer == null ) {
            return;
        }
        if ( offer.targetProductId != type ) {
            return;
        }
        Instance.DisableOffer();
    }

    private void SetConfigInternal( SaleEvent specialEvent ) {
        if ( debug ) {
            Debug.Log( "SpecialSale setConfig" );
        }
        config = specialEvent;

        List<TriggerData> triggers = decodeArray( specialEvent.triggerData, TriggerData.DeserializeJson );
        zoneChances = new Dictionary<SpecialSaleZone, float>();
        foreach ( var trigger in triggers ) {
            if ( debug ) {
                Debug.Log( "Adding zone: " + trigger.place + " -> " + trigger.chance );
            }
            // Percent chances become probabilities from 0 to 1; for example, 25 becomes 0.25. A
            // repeated zone makes Dictionary.Add throw.
            zoneChances.Add( trigger.place, trigger.chance * 0.01f );
        }

        List<OfferData> offers_ = decodeArray( specialEvent.offerData, OfferData.DeserializeJson );
        offers = new WeightedChance();
        foreach ( var offer in offers_ ) {
            if ( debug ) {
                Debug.Log( "Adding offer: " + offer.originProductId + " -> " + offer.targetProductId + " | " + offer.imageUrl + " | " + offer.chance );
            }
            // Images download in the background. ActiveOffer starts its own download when a
            // restored offer has no image.
            StartCoroutine( DownloadImage( offer ) );
            offers.Add( offer, offer.chance );
        }
		
		UpdateSalesButton();
    }

    private IEnumerator DownloadImage( OfferData offer ) {
        if ( offer.Image != null ) {
            yield break;
        }
        // When the URL is rejected or the download fails, Image stays null, so ShowOfferPopup
        // falls back to the reward popup or the plain popup.
        if ( UIUtils.CorrectUrl( offer.imageUrl ) ) {
            WWW www = new WWW( offer.imageUrl );
            yield return www;
            if ( www.error != null ) {
                Debug.Log( www.error );
                www.Dispose();
            } else {
                offer.Image = www.texture;
                www.Dispose();
            }
        } else {
            Debug.LogWarning( "Wrong texture for photo, source url is: " + offer.imageUrl );
        }
    }

    private List<T> decodeArray<T>( string data, System.Func<JsonObject, T> decoder ) where T : class {
        JSONArray jsonArray = JSONArray.Parse( data );
        List<T> arr = new List<T>();
        foreach ( var entry in jsonArray ) {
            // Without a decoder, each entry is turned back into JSON text, deserialized and cast
            // to T.
            if (decoder != null) {
                arr.Add( decoder.Invoke( entry.Obj ) );
            } else {
                arr.Add( (T) JsonObject.Deserialize( entry.ToString() ) );
            }
            
        }
        return arr;
    }

}

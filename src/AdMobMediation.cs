/*
 * Holds a set of string identifiers for ad networks used alongside AdMob and converts them to and
 * from JSON with the Boomlagoon library. Deserialize parses text and hands the object to
 * DeserializeJson, which copies each same-named key into its field. Serialize goes the other way
 * through SerializeJson. Each JSON key is spelled exactly like its field, so renaming a field
 * means changing both string literals to keep saved data readable.
 */
using Boomlagoon.JSON;

[System.Serializable()]
public class AdMobMediation {
    public string applovinId;

    public string heyzapId;

    public string ChartboostAppId;

    public string ChartboostSecret;

    public string AdColonyAppId;

    public string AdColonyZoneId;

    public string AdColonyZoneRewarded;

    public string VungleAppId;

    public string UnityZoneId;

    public string FacebookAudiencePlacementId;

    public string admobRewardedAdsId;

    public AdMobMediation () {
    }

    /// <summary>
    /// Whatever JsonObject.Parse returns, null included, goes straight to DeserializeJson, which
    /// turns a null source into a null result.
    /// </summary>
    public static AdMobMediation Deserialize (string s) {
        JsonObject jsonObject = JsonObject.Parse(s);
        return DeserializeJson(jsonObject);
    }

    /// <summary>
    /// Reads all eleven keys; the order of the reads has no effect because each key fills only its
    /// own field.
    /// </summary>
    public static AdMobMediation DeserializeJson(JsonObject source) {
        if (source == null) {
            return null;
        }
        AdMobMediation retval = new AdMobMediation();
        retval.ChartboostAppId = source.GetString("ChartboostAppId");
        retval.ChartboostSecret = source.GetString("ChartboostSecret");
        retval.AdColonyAppId = source.GetString("AdColonyAppId");
        retval.AdColonyZoneId = source.GetString("AdColonyZoneId");
        retval.AdColonyZoneRewarded = source.GetString("AdColonyZoneRewarded");
        retval.VungleAppId = source.GetString("VungleAppId");
        retval.UnityZoneId = source.GetString("UnityZoneId");
        retval.FacebookAudiencePlacementId = source.GetString("FacebookAudiencePlacementId");
        retval.admobRewardedAdsId = source.GetString("admobRewardedAdsId");
        retval.applovinId = source.GetString("applovinId");
        retval.heyzapId = source.GetString("heyzapId");
        return retval;
    }

    public string Serialize() {
        return SerializeJson().ToString();
    }

    /// <summary>
    /// Only non-null fields are written, so a field left null produces no key at all rather than a
    /// JSON null, while an empty string is still written.
    /// </summary>
    public JsonObject SerializeJson()
    {
        JsonObject retval = new JsonObject();
        if (ChartboostAppId != null) {
            retval.Add("ChartboostAppId", ChartboostAppId);
        }
        if (ChartboostSecret != null) {
            retval.Add("ChartboostSecret", ChartboostSecret);
        }
        if (AdColonyAppId != null) {
            retval.Add("AdColonyAppId", AdColonyAppId);
        }
        if (AdColonyZoneId != null) {
            retval.Add("AdColonyZoneId", AdColonyZoneId);
        }
        if (AdColonyZoneRewarded != null) {
            retval.Add("AdColonyZoneRewarded", AdColonyZoneRewarded);
        }
        if (VungleAppId != null) {
            retval.Add("VungleAppId", VungleAppId);
        }
        if (UnityZoneId != null) {
            retval.Add("UnityZoneId", UnityZoneId);
        }
        if (FacebookAudiencePlacementId != null) {
            retval.Add("FacebookAudiencePlacementId", FacebookAudiencePlacementId);
        }
        if (admobRewardedAdsId != null) {
            retval.Add("admobRewardedAdsId", admobRewardedAdsId);
        }
        if (applovinId != null) {
            retval.Add("applovinId", applovinId);
        }
        if (heyzapId != null) {
            retval.Add("heyzapId", heyzapId);
        }
        return retval;
    }
}

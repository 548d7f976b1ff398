/*
 * Lazily creates one persistent hidden object that fetches house-ad banners over HTTP, parses
 * their XML, downloads the image into a texture and hands a HouseAdInfo to the caller's callback
 * from a coroutine. Each public static entry calls Init first, which builds the object and loads
 * the advertised-apps history from PlayerPrefs; OnDestroy writes that history back.
 * AdsDisplayedFor records each shown app with its reward, and ProcessAppsInstalledReward later
 * walks those records, granting rubies once per package when the app is now installed, its banner
 * was marked shown and a login exists. Installation is checked by asking the Android package
 * manager for a launch intent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class VgHouseAdsManager : MonoBehaviour
{
    /// <summary>
    /// Static initializer, so the URL is read once when the class is first used; later changes to
    /// The.config.houseAdsUrl are not picked up.
    /// </summary>
    public static string baseurl = The.config.houseAdsUrl;

    /// <summary>
    /// LandingPromo corresponds to a featured banner with the large image, SmallImage to a banner
    /// with the icon.
    /// </summary>
    public enum HouseAdType { LandingPromo, SmallImage }

    /// <summary>
    /// Set only by Init; the static methods call Init before touching it, so it is non-null there.
    /// </summary>
    private static VgHouseAdsManager instance;

    private string bundleIdAndroid;
    private string bundleIdIos;
    /// <summary>
    /// Platform-chosen id sent as the bid query parameter in both banner requests.
    /// </summary>
    private string bundleId;

    private HouseAdHistory adHistory;

    /// <summary>
    /// Idempotent: the first call creates the object, keeps it across scene loads and reads
    /// settings; later calls return at once.
    /// </summary>
    public static void Init()
    {
        if (instance == null)
        {
            GameObject gameObject = new GameObject("VgHouseAdsManager");
            instance = gameObject.AddComponent<VgHouseAdsManager>();
            DontDestroyOnLoad(gameObject);

            instance.InitPrivate();
        }
    }

    void InitPrivate()
    {
        bundleIdAndroid = GlobalSetup.projectConfig.bundleID;
        bundleIdIos = GlobalSetup.projectConfig.iOSAppID;

        // A missing key yields an empty string; if Deserialize returns null for it or for
        // unreadable data, a fresh empty history is used instead.
        adHistory = HouseAdHistory.Deserialize(PlayerPrefs.GetString(PrefsKind.HouseAdsHistory.ToString(), string.Empty));
        if (adHistory == null)
        {
            adHistory = new HouseAdHistory();
        }

        // iOS players identify with the iOS app id, every other platform with the Android bundle
        // id.
        if (UIUtils.IsUnityIPhonePlayer())
        {
            bundleId = bundleIdIos;
        }
        else
        {
            bundleId = bundleIdAndroid;
        }
    }

    void OnDestroy()
    {
        // The history is written back only when this object is destroyed, not on each
        // AdsDisplayedFor call.
        PlayerPrefs.SetString(PrefsKind.HouseAdsHistory.ToString(), adHistory.Serialize());
    }


    public static void ProcessAppsInstalledReward()
    {
        Init();

        // Walks every app ever recorded as advertised; the per-package prefs flags checked in
        // ProcessRewardBanner keep a reward from being granted twice.
        foreach (KeyValuePair<string, HouseAppInfo> pair in instance.adHistory.appsAdvertised)
        {
            ProcessRewardBanner(pair.Value);
        }
    }

    public static void AdsDisplayedFor(HouseAdInfo info)
    {
        Init();
        HouseAppInfo advIfno = new HouseAppInfo();
        advIfno.packageName = info.packageName;
        advIfno.reward = info.reward;

        // Keyed by package name, so showing the same app again replaces its earlier entry and
        // reward.
        instance.adHistory.appsAdvertised[info.packageName] = advIfno;
    }

    private static void ProcessRewardBanner(HouseAppInfo info)
    {

        if (info != null)
        {
            Debug.Log("Process reward:" + info);
            // All four must hold: the app is installed, it carries a positive reward, the banner
            // was marked shown by VgInterstitialNGUI, and no reward was given yet.
            if (instance.isAppInstalled(info.packageName) && info.reward > 0 && PlayerPrefs.GetInt("vgBannerShown" + info.packageName, 0) == 1 && PlayerPrefs.GetInt("vgBannerGiven" + info.packageName, 0) == 0)
            {
                // Without a login nothing changes, so the reward stays pending for a later pass.
                if (Auth.loginData != null)
                {
                    // The given flag is saved before the bonus is processed, so later passes skip
                    // this package.
                    PlayerPrefs.SetInt("vgBannerGiven" + info.packageName, 1);
                    PlayerPrefs.Save();
                    info.rewardReceived = true;
                    // Queued, shown and granted, as a client-side bonus is.
                    new OneTimeBonus("vgBannerGiven" + info.packageName, new Reward(RewardType.RUBIES, info.reward)).Process(null);
                }
            }
        }
    }

    public static void LoadMoreGamesBannerAndProcess(int id, Action<HouseAdInfo, int> process)
    {
        Init();
        // Runs on the persistent manager, so the coroutine is not stopped when the calling object
        // is destroyed.
        instance.StartCoroutine(instance.LoadMoreGamesBannerAndProcessCroution(id, process));
    }

    private IEnumerator LoadMoreGamesBannerAndProcessCroution(int id, Action<HouseAdInfo, int> processCallback)
    {
        String url = baseurl + "/loadmoregames.php?bid=" + bundleId;
        WWW www = new WWW(url);
        yield return www;
        XmlDocument doc = new XmlDocument();
        // With no resolver, external entities and DTDs referenced by the response are not fetched.
        doc.XmlResolver = null;

        // On a network error the callback is never invoked, unlike the null-result cases below.
        if (www.error != null)
        {
            Debug.Log("NO NETWORK");
            yield break;
        }

        doc.LoadXml(www.text);
        XmlNode banners = doc.SelectSingleNode("banners");
        XmlNodeList bannerinfo = banners.SelectNodes("banner");

        // Out-of-range ids are clamped to the last banner: with 3 banners, id 5 becomes 2.
        if (id >= bannerinfo.Count)
        {
            id = bannerinfo.Count - 1;
        }

        String packageName = bannerinfo[id].SelectSingleNode("packed").InnerText;

        HouseAdType type;
        if (bannerinfo[id].SelectSingleNode("featured").InnerText == "1")
        {
            type = HouseAdType.LandingPromo;
        }
        else
        {
            type = HouseAdType.SmallImage;
        }

        // A package name of "zero" is treated as no ad: the callback receives null and 0.
        if (packageName == "zero")
        {
            processCallback(null, 0);
            yield break;
        }

        HouseAdInfo hInfo = new HouseAdInfo();
        hInfo.packageName = packageName;

        // Featured banners load the large image into a 540x264 texture, others the icon into
        // 240x200; LoadImageIntoTexture resizes the texture to match the downloaded image.
        if (type == HouseAdType.LandingPromo)
        {
            WWW wwwimg_big = new WWW(bannerinfo[id].SelectSingleNode("image").InnerText);
            hInfo.bannerimg = new Texture2D(540, 264, TextureFormat.RGB24, false);
            yield return wwwimg_big;
            wwwimg_big.LoadImageIntoTexture(hInfo.bannerimg);
        }
        else
        {
            WWW wwwimg_sm = new WWW(bannerinfo[id].SelectSingleNode("icon").InnerText);
            hInfo.bannerimg = new Texture2D(240, 200, TextureFormat.RGB24, false);
            yield return wwwimg_sm;
            wwwimg_sm.LoadImageIntoTexture(hInfo.bannerimg);
        }
        if (type == HouseAdType.LandingPromo)
        {
            hInfo.featured = true;
        }
        else
        {
            hInfo.featured = false;
        }
        hInfo.adId = bannerinfo[id].SelectSingleNode("adid").InnerText;
        hInfo.blink = bannerinfo[id].SelectSingleNode("link").InnerText;
        hInfo.isInstalled = isAppInstalled(hInfo.packageName);
        // The index passed back is the clamped one, so a caller stepping to id + 1 continues from
        // the banner actually used.
        processCallback(hInfo, id);
    }

    public static void LoadBannerAndProcess(int start, Action<HouseAdInfo, int> process)
    {
        Init();
        instance.StartCoroutine(instance.LoadBannerAndProcessCoroutine(start, process));
    }

    private IEnumerator LoadBannerAndProcessCoroutine(int start, Action<HouseAdInfo, int> processCallback)
    {
        // spotid is fixed at 0; start selects which banner the server returns.
        String url = baseurl + "/loadbanner.php?load=" + start + "&spotid=" + 0 + "&bid=" + bundleId + "&deviceid=" + DeviceUniqueIdentifier.Get();
        WWW www = new WWW(url);
        yield return www;

        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        // No separate network-error check here; any text that fails to parse, including an empty
        // body, reports null to the callback.
        try
        {
            doc.LoadXml(www.text);
        }
        catch (Exception e)
        {
            Debug.LogWarning(e);
            processCallback(null, 0);
            yield break;
        }
        // Only the first banner element is read.
        XmlNodeList bannerinfo = doc.SelectNodes("banner");

        String packageName = bannerinfo[0].SelectSingleNode("packed").InnerText;
        if (packageName == "zero")
        {
            processCallback(null, 0);
            yield break;
        }

        HouseAdInfo hInfo = new HouseAdInfo();
        hInfo.packageName = packageName;
        WWW wwwimg = new WWW(bannerinfo[0].SelectSingleNode("image").InnerText);
        hInfo.bannerimg = new Texture2D(300, 250, TextureFormat.RGB24, false);
        yield return wwwimg;
        wwwimg.LoadImageIntoTexture(hInfo.bannerimg);
        hInfo.spotId = bannerinfo[0].SelectSingleNode("spotid").InnerText;
        hInfo.adId = bannerinfo[0].SelectSingleNode("adid").InnerText;
        hInfo.blink = bannerinfo[0].SelectSingleNode("link").InnerText;
        // reward defaults to 0 when the element is absent.
        hInfo.reward = bannerinfo[0].SelectSingleNode("reward") != null ? int.Parse(bannerinfo[0].SelectSingleNode("reward").InnerText) : 0;
        // showtimeout arrives in minutes and is stored as seconds: 5 becomes 300.
        hInfo.showTimeoutSeconds = int.Parse(bannerinfo[0].SelectSingleNode("showtimeout").InnerText) * 60;

        hInfo.isInstalled = isAppInstalled(hInfo.packageName);
        // Returns the requested start so the caller can ask for start + 1 next.
        processCallback(hInfo, start);
    }

    /// <summary>
    /// Counts an app as installed when the package manager returns a launch intent for the id; a
    /// thrown Java call is logged and counted as not installed, and all Java objects are disposed
    /// before returning.
    /// </summary>
    private bool isAppInstalled(string bundleID)
    {
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = ca.Call<AndroidJavaObject>("getPackageManager");

        Debug.Log(" ********LaunchOtherApp " + bundleID);
        AndroidJavaObject launchIntent = null;
        try
        {
            launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleID);
        }
        catch (Exception ex)
        {
            Debug.Log("App not installed exception: " + ex.Message);
        }

        if (launchIntent != null)
            launchIntent.Dispose();
        packageManager.Dispose();
        ca.Dispose();
        up.Dispose();

        if (launchIntent == null)
            return false;
        else
            return true;
    }
}

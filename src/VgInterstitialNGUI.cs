/*
 * Shows a full-screen house-ad interstitial. Start quits early if the ShowHouseAdsNow check fails;
 * otherwise it sizes the texture for orientation, hides the canvas and runs StartLoading, which
 * waits for an advertising id. On the first run, or before the stored show timeout passes, it only
 * sends an install-check request and closes; otherwise LoadBanner walks banners from index 0,
 * skipping installed apps and granting their pending reward, until it shows one, pauses time and
 * reports the impression. A click reports itself, opens the ad's link and closes.
 */
using System;
using System.Collections;
using UnityEngine;

public class VgInterstitialNGUI : MonoBehaviour
{
    /// <summary>
    /// Cleared in OnDestroy only while it still points at this object, so a newer instance keeps
    /// the reference.
    /// </summary>
    internal static VgInterstitialNGUI instance;

    private string bundleIdAndroid;
    private string bundleIdIos;
    private string bundleId;

    public Material tempmat;
    public GameObject instcanvas;
    public UITexture uiTexture;
    public UILabel bonusTextLabel;
    /// <summary>
    /// Filled when a banner is shown and sent by the click, install-check and impression requests;
    /// before that they hold their default null.
    /// </summary>
    private string blink, spotid, adId;

    void Awake()
    {
        VgHouseAdsManager.Init();
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    void Start()
    {
        if (!ZenmerexHelper.ShowHouseAdsNow())
        {
            DestroyGameObject();
            return;
        }

        bundleIdAndroid = GlobalSetup.projectConfig.bundleID;
        bundleIdIos = GlobalSetup.projectConfig.iOSAppID;
        bundleId = bundleIdAndroid;
        // Kept across scene loads so the running coroutines and a shown ad survive a scene change
        // until CloseNow destroys it.
        DontDestroyOnLoad(this.gameObject);

        // Landscape when the orientation is LandscapeLeft or the screen is wider than tall: the
        // texture is then 1024x600, otherwise 600x1024.
        if (IsLandscape())
        {
            uiTexture.height = 600;
            uiTexture.width = 1024;
        }
        else
        {
            uiTexture.height = 1024;
            uiTexture.width = 600;
        }
        if (instcanvas != null)
        {
            instcanvas.SetActive(false);
        }
        StartCoroutine(StartLoading());
    }

    IEnumerator StartLoading()
    {
        // Polls each frame until the advertising id arrives or Timer(3f) ends, then falls back to
        // the device id.
        Timer timer = new Timer(3f);
        while (string.IsNullOrEmpty(FCMBridge.googleAdId) && !timer.IsEnded())
        {
            yield return null;
        }
        if (string.IsNullOrEmpty(FCMBridge.googleAdId))
        {
            FCMBridge.googleAdId = DeviceUniqueIdentifier.Get();
        }
        System.DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
        // Current Unix time in seconds, compared with the stored earliest time for the next show.
        int curTime = (int)(System.DateTime.UtcNow - epochStart).TotalSeconds;
        // A banner is requested only on a later run once the timeout has passed; otherwise the
        // flag is set, an install check is sent and the object closes.
        if (Prefs.GetInt(PrefsKind.vginstsecondtime, 0) == 1 && curTime > Prefs.GetInt(PrefsKind.vginstshowtimeout, 0))
        {
            StartCoroutine(LoadBanner(0));
        }
        else
        {
            Prefs.SetInt(PrefsKind.vginstsecondtime, 1);
            StartCoroutine(InstallCheck());
        }
    }

    private static bool IsLandscape()
    {
        return Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.width > Screen.height;
    }

    public void Clicked()
    {
        print("click");
        StartCoroutine(MakeClick());
    }

    public void CloseNow()
    {
        // Restores time, which LoadBanner sets to 0 while an ad is up.
        UnityEngine.Time.timeScale = 1.0f;
        StartCoroutine(RemoveNowDelay());
    }

    private IEnumerator RemoveNowDelay()
    {
        // Time scale was reset first, so this scaled-time wait of 0.05 s can finish.
        yield return new WaitForSeconds(0.05f);
        DestroyGameObject();
    }

    private void DestroyGameObject()
    {
        Destroy(gameObject);
    }

    IEnumerator MakeClick()
    {
        String url = VgHouseAdsManager.baseurl + "/loadbanner.php?clicked=1&spotid=" + spotid + "&adid=" + adId + "&bid=" + bundleId + "&deviceid=" + FCMBridge.googleAdId;
        // The click is reported before the link opens; the link opens whatever the request
        // returned.
        using (WWW www = new WWW(url))
        {
            yield return www;
        }

        Application.OpenURL(blink);
        CloseNow();
    }

    IEnumerator InstallCheck()
    {
        String url = VgHouseAdsManager.baseurl + "/loadbanner.php?installcheck=1&spotid=" + spotid + "&adid=" + adId + "&bid=" + bundleId + "&deviceid=" + FCMBridge.googleAdId;
        WWW www = new WWW(url);
        yield return www;
        // Closes whatever the response was.
        CloseNow();
    }
    IEnumerator ImpressionOk()
    {
        String url = VgHouseAdsManager.baseurl + "/loadbanner.php?impressieok=1&spotid=" + spotid + "&adid=" + adId + "&bid=" + bundleId + "&deviceid=" + FCMBridge.googleAdId;
        WWW www = new WWW(url);
        yield return www;
    }

    public IEnumerator LoadBanner(int start = 0)
    {
        yield return null;
        // A null result, meaning no ad or a parse failure, ends with an install check and close.
        VgHouseAdsManager.LoadBannerAndProcess(start, (info, startPoint) =>
        {
            if (info == null)
            {
                StartCoroutine(InstallCheck());
                return;
            }
            string packageName = info.packageName;

            // Only apps not yet installed are displayed.
            if (!info.isInstalled)
            {
                tempmat.mainTexture = info.bannerimg;
                uiTexture.material = tempmat;
                uiTexture.shader = null;
                instcanvas.SetActive(true);
                // Pauses the game while the ad is visible; CloseNow restores it.
                UnityEngine.Time.timeScale = 0.0f;
                spotid = info.spotId;
                adId = info.adId;
                blink = info.blink;
                int reward = info.reward;

                System.DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
                int curTime = (int)(System.DateTime.UtcNow - epochStart).TotalSeconds;
                // Next show is allowed after now plus the banner's timeout: showtimeout 5 gives
                // 300 s from now.
                Prefs.SetInt(PrefsKind.vginstshowtimeout, curTime + info.showTimeoutSeconds);

                // Marks the banner shown, a precondition for the install reward granted later.
                PlayerPrefs.SetInt("vgBannerShown" + packageName, 1);
                VgHouseAdsManager.AdsDisplayedFor(info);
                Prefs.Save();

                if (bonusTextLabel != null)
                {
                    if (reward > 0)
                        bonusTextLabel.text = string.Format(Localization.Get("BonusForInstallGame"), reward + " [ruby]");
                    else
                        bonusTextLabel.text = string.Empty;
                }
                StartCoroutine(ImpressionOk());
            }
            else
            {
                // Already installed: grants its pending reward under the same conditions as
                // VgHouseAdsManager, then tries the next banner.
                if (info.reward > 0 && PlayerPrefs.GetInt("vgBannerShown" + packageName, 0) == 1 && PlayerPrefs.GetInt("vgBannerGiven" + packageName, 0) == 0)
                {
                    if (Auth.loginData != null)
                    {
                        PlayerPrefs.SetInt("vgBannerGiven" + packageName, 1);
                        PlayerPrefs.Save();
                        // Queued, shown and granted, as a client-side bonus is.
                        new OneTimeBonus("vgBannerGiven" + packageName, new Reward(RewardType.RUBIES, info.reward)).Process(null);
                    }
                }
                // Steps to the next index; the chain stops when the server returns no ad or an
                // uninstalled one is shown.
                StartCoroutine(LoadBanner(startPoint + 1));
            }
        });
    }
}

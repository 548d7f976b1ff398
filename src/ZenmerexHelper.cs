using System;
using UnityEngine;

public class ZenmerexHelper : MonoBehaviour
{
    private static ZenmerexHelper _instance;

	public static ZenmerexHelper Instance
	{
		get
		{                                                 
			if (_instance == null)
			{
				GameObject o = new GameObject("ZenmerexHelper");
				_instance = o.AddComponent<ZenmerexHelper>();
				DontDestroyOnLoad(o);
			}
			return _instance;
		}
	}

	[Obsolete("Use StatisticCollector.SendEventHit instead - Note that this method should be called ONLY from Engine", true)]
	public static void SendEventHit(string eventCategory, string eventAction, string eventLabel = null, int eventValue = -1) 
	{
        StatisticCollector.SendEventHit(eventCategory, eventAction, eventLabel, eventValue);
    }

    public static bool ShowAdsNow()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
            return false;
#if UNITY_ANDROID
        if (!The.setup.IsShowAdsInCurrentPlatform())
			return false;
#endif

        if (Wealth.IsNoAdsAccount())
        {
            return false;
        }

        if (Wealth.IsPremiumAccount())
        {
            return false;
        }

        int noAds = Prefs.GetInt(PrefsKind.noads, 0);

        bool result = noAds != 1;
        return result;    
    }

    public static bool ShowHouseAdsNow()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
            return false;

        return The.config.HasFlag(Flag.SHOW_HOUSEADS);
    }

	public static bool ShowMoreGames()
	{
		return true;
	}

	public static bool ShowRatePopup()
	{
		return true;
	}

	public static bool ShowNoAdsPopup()
	{
#if UNITY_WP8 && !UNITY_EDITOR
        if (PhotonSocialDudeSync.culture.Contains("ru")) 
        {
            return false;
        }
#endif
		return false;
	}

	private static void CheckRateOffer()
	{
		if (ShowRatePopup())
		{
			if (The.levelAbstract != null)
			{
				Prefs.SetInt(PrefsKind.ratelevel, Prefs.GetInt(PrefsKind.ratelevel, 0)+1);

				if (Prefs.GetInt(PrefsKind.ratelevel, 0) > 9)
				{
					Prefs.SetInt(PrefsKind.ratelevel, 0);
					if (Prefs.GetInt(PrefsKind.rated, 0) == 0)
					{
						RateGamePopup.ShowPopup(null);
					}
					else
					{
						#if UNITY_ANDROID && !UNITY_EDITOR
						BazaarClient.Instance.GetInfo (The.config.bundleID, delegate(bool isGot) {
						if (isGot)
						{
							
							int downloadsCount = BazaarClient.Instance.downloadsCount;
							float downloadsPercentage = BazaarClient.Instance.downloadsPercentage;
							Debug.Log("Got info from myket store: downloads = " + downloadsCount + ", percentage = " + downloadsPercentage);
							if (downloadsCount != -1 && downloadsPercentage >= 90.0f)
							{
								RateGamePopup.ShowPopupBazaar(downloadsCount);
							}
						}
						});
						#endif
					}
				}
			} 
			else
			{
				Debug.Log("Wrong level for rate - null!:" + The.levelAbstract);
			}
		}
	}

	private static void CheckRemoveAdsOffer()
	{
		if (ShowNoAdsPopup())
		{
			if (The.levelAbstract != null)
			{
				if (The.levelAbstract.levelParameters.index > 0)
				{
					if (The.levelAbstract.levelParameters.index % 20 == 0)
					{
						PopupManager.OpenShop(ShopFocusType.PremiumAccountSell, null);
					}
				}
			} 
			else
			{
				Debug.Log("Wrong level for premium: level is null!");
			}
		}
	}

    private static void InitAd()
    {
        try
        {
        }
        catch (Exception e)
        {
            Debug.LogError("Ad failed!" + e);
        }
    }

    public static void InitBannerAd()
    {
        
    }
    
    public static void ShowBanner()
    {
        if (!ShowBannerAdsNow())
        {
            return;
        }

        
    }

    static bool ShowBannerAdsNow()
    {
        if (!ShowAdsNow())
        {
            return false;
        }

        return The.config.HasFlag(Flag.ShowBannerAds);
    }
    
    public static void HideBanner()
    {
        if (!ShowAdsNow())
        {
            return;
        }

        
    }

    public static void ShowFullscreenAd(float timeout = 3.0f, Action onComplete = null)
    {
        if (onComplete != null)
        {
            onComplete();
        }
    }

    public static void PreloadFullScreenAd()
    {
        InitAd();
    }

    public bool IsApplicationInstalled(string packageName)
    {
        using (AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity"))
        using (AndroidJavaObject packageManager = ca.Call<AndroidJavaObject>("getPackageManager"))
        {
            AndroidJavaObject launchIntent = null;
            try
            {
                launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", packageName);
            }
            catch (UnityException e)
            {
                Debug.Log("App not found:" + packageName);
                Debug.Log("exception" + e.Message);
            }

            if (launchIntent == null)
                return false;

            launchIntent.Dispose();
            return true;
        }
    }


    public static void OnPurchaseMade(string itemId, string price, string currencyCode)
    {
        Debug.Log("Zenmerex purchase helper item:" + itemId + " price:" + price + " currency:" + currencyCode);

        if (Analytics.gua != null)
        {
            Analytics.gua.sendItemHit(System.Guid.NewGuid().ToString(), itemId, double.Parse(price), 1, itemId, string.Empty, currencyCode);
        }
        else
        {
            Debug.Log("Analitic gua is null!");
        }

        if (!string.IsNullOrEmpty (The.config.appsFlyerKey)) {
						AppsFlyer.trackEvent(itemId, price); 
		}

    }

	public static void CheckZenmerexOffers()
	{		
		CheckRateOffer();
		CheckRemoveAdsOffer();
	}

    public static bool NeedShowFullscreenAd()
    {        
               
        Prefs.SetInt(PrefsKind.nextad, Prefs.GetInt(PrefsKind.nextad, 0) + 1);
        if (Prefs.GetInt(PrefsKind.nextad, 0) > 1)
        {
            Prefs.SetInt(PrefsKind.nextad, 0);
			Prefs.Save();
            return true;
        }
        
        return false;
    }

    public static bool NeedPreloadFullscreenAd()
    {        
        if (Prefs.GetInt(PrefsKind.nextad, 0) > 0)
        {
            return true;
        }

        return false;
    }
}

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows video and interstitial ads per place. Each place gets its settings from a VideoAdEvent
/// (from the server, a scheduled task or the defaults below) and the provider its ad type names.
/// A place without settings or without a ready ad answers "not shown" at once, so the caller's flow
/// goes on.
/// </summary>
public class UnityAdManager : MonoBehaviour
{
	private static UnityAdManager instance;

	/// <summary>
	/// Interstitials after a won or lost level unless the server sends others; null for none.
	/// </summary>
	public VideoAdEvent defaultInterstitialEventWin;
	public VideoAdEvent defaultInterstitialEventLose;

	private readonly Dictionary<VideoAdsPlace, VideoAdEvent> configs = new Dictionary<VideoAdsPlace, VideoAdEvent>();
	private readonly Dictionary<VideoAdsPlace, AbstractAdsProvider> providers = new Dictionary<VideoAdsPlace, AbstractAdsProvider>();
	private readonly Dictionary<VideoAdsPlace, DateTime> lastShown = new Dictionary<VideoAdsPlace, DateTime>();
	private readonly Dictionary<VideoAdsPlace, int> shownToday = new Dictionary<VideoAdsPlace, int>();
	private DateTime today = DateTime.UtcNow.Date;

	public static UnityAdManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<UnityAdManager>();
			}
			if (instance == null)
			{
				var go = new GameObject("UnityAdManager");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<UnityAdManager>();
			}
			return instance;
		}
	}

	void Awake()
	{
		instance = this;
		if (defaultInterstitialEventWin != null)
		{
			SetConfig(VideoAdsPlace.WinLevelAuto.ToString(), defaultInterstitialEventWin);
		}
		if (defaultInterstitialEventLose != null)
		{
			SetConfig(VideoAdsPlace.LoseLevelAuto.ToString(), defaultInterstitialEventLose);
		}
	}

	void OnApplicationPause(bool pause)
	{
		foreach (var provider in providers.Values)
		{
			provider.OnApplicationPause(pause);
		}
	}

	/// <summary>
	/// Replaces the settings and the provider of a place. AdType.None (or a type without a provider
	/// in this build) leaves the place without ads.
	/// </summary>
	public static void SetConfig(string place, VideoAdEvent adEvent)
	{
		VideoAdsPlace adsPlace;
		if (adEvent == null || !Enum.TryParse(place, out adsPlace))
		{
			Debug.LogWarning("UnityAdManager: no ads for place " + place);
			return;
		}
		var manager = Instance;
		manager.configs[adsPlace] = adEvent;
		manager.providers.Remove(adsPlace);
		AbstractAdsProvider provider = CreateProvider(adEvent.adType);
		if (provider == null)
		{
			Debug.Log("UnityAdManager: no provider for " + adEvent.adType + " at " + place);
			return;
		}
		provider.InitInternal(adEvent, place);
		manager.providers[adsPlace] = provider;
	}

	private static AbstractAdsProvider CreateProvider(AdType adType)
	{
		switch (adType)
		{
			case AdType.UnityAds:
				return new UnityAdsProvider();
			case AdType.AdMob:
				return new AdMobMediationInterstitial();
			case AdType.Facebook:
				return new FacebookAdsProvider();
			default:
				return null;
		}
	}

	/// <summary>
	/// Lets the providers load the ads of the coming level.
	/// </summary>
	public static void OnGameStart()
	{
		var manager = Instance;
		foreach (var pair in manager.providers)
		{
			pair.Value.TryPreloadAd(pair.Key);
		}
	}

	/// <summary>
	/// Whether the place may show an ad now: its event is running, its cooldown since the last ad
	/// is over and its limits (per run, and per day unless ignoreDailyLimit) are not reached.
	/// </summary>
	public static bool IsTimerReady(VideoAdsPlace place, bool ignoreDailyLimit)
	{
		var manager = Instance;
		VideoAdEvent config;
		if (!manager.configs.TryGetValue(place, out config) || !config.Active())
		{
			return false;
		}
		DateTime last;
		if (manager.lastShown.TryGetValue(place, out last) && (DateTime.UtcNow - last).TotalSeconds < config.cooldownSeconds)
		{
			return false;
		}
		if (config.limitAtOnce > 0 && config.timesShown >= config.limitAtOnce)
		{
			return false;
		}
		return ignoreDailyLimit || config.limitPerDay <= 0 || manager.ShownToday(place) < config.limitPerDay;
	}

	/// <summary>
	/// Shows the place's ad when one may be shown and is loaded; onDone gets whether it was watched.
	/// </summary>
	public static void ShowAdWhenReady(VideoAdsPlace place, Action<bool> onDone)
	{
		var manager = Instance;
		AbstractAdsProvider provider;
		if (!manager.providers.TryGetValue(place, out provider) || !IsTimerReady(place, false)
			|| !provider.IsReady(place) || provider.IsShowing())
		{
			Debug.Log("UnityAdManager: no ad for " + place);
			onDone(false);
			return;
		}
		provider.Show(manager, place, success =>
		{
			if (success)
			{
				manager.OnShown(place);
			}
			onDone(success);
		});
	}

	/// <summary>
	/// Gives the reward of the place's event and returns its text for the popup.
	/// </summary>
	public static string Reward(VideoAdsPlace place)
	{
		VideoAdEvent config;
		if (!Instance.configs.TryGetValue(place, out config) || config.rewardAmount <= 0)
		{
			return string.Empty;
		}
		new Reward(config.rewardType, config.rewardAmount).Process();
		if (!string.IsNullOrEmpty(config.rewardName))
		{
			return config.rewardName;
		}
		return RewardHelper.GetRewardAmount(config.rewardType, config.rewardAmount) + RewardHelper.GetFontIcon(config.rewardType);
	}

	private int ShownToday(VideoAdsPlace place)
	{
		if (today != DateTime.UtcNow.Date)
		{
			today = DateTime.UtcNow.Date;
			shownToday.Clear();
		}
		int count;
		shownToday.TryGetValue(place, out count);
		return count;
	}

	private void OnShown(VideoAdsPlace place)
	{
		lastShown[place] = DateTime.UtcNow;
		shownToday[place] = ShownToday(place) + 1;
		configs[place].timesShown++;
	}
}

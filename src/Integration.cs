using System;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

/// <summary>
/// Starts the game's integration once per run: online saves, wealth, statistics and the payment
/// service of The.partnerSetup.partner, whose Init signs in. Its object is kept across scenes; it
/// holds the payment service, runs coroutines for plain classes and applies the server's special
/// events and custom prices after sign-in.
/// </summary>
public class Integration : MonoBehaviour
{
	public static Integration instance;

	/// <summary>
	/// Product swaps from the server; Payments reads the active ones.
	/// </summary>
	public static List<CustomPrice> customPrices = new List<CustomPrice>();

	private static bool initialized;
	private static bool wealthReported;

	private static Integration Host
	{
		get
		{
			if (instance == null)
			{
				var go = new GameObject("Integration");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<Integration>();
			}
			return instance;
		}
	}

	/// <summary>
	/// A scene calls this after setting its IntegrationCallbacks. While the integration object
	/// lives, later calls start nothing again; they only tell the new scene that progress is ready
	/// when it already is.
	/// </summary>
	public static void Init()
	{
		if (initialized && instance != null)
		{
			if (Saves.isReady)
			{
				IntegrationCallbacks.OnProgressReady();
			}
			return;
		}
		initialized = true;
		wealthReported = false;

		GameObject host = Host.gameObject;
		OnlineSaves.SetInstance(host.AddComponent<OnlineSaves>());
		Wealth.Init();
		if (The.setup.statisticEnabled)
		{
			StatisticCollector.Init();
		}

		Payments.CreatePaymentService(host);
		if (!Payments.PaymentServiceExists())
		{
			Debug.LogError("Integration: no payment service for " + The.partnerSetup.partner);
			return;
		}
		Debug.Log("Integration: payment service " + The.paymentService.GetType().Name + " created");
		IntegrationCallbacks.OnPaymentSystemInit();
		Payments.InitPaymentService();
		Debug.Log("Integration: payment service " + The.paymentService.GetType().Name + " initialized");

		StartCoroutine(CheckIncomeLoop());
	}

	/// <summary>
	/// Lives due by the refill timer are granted about once a second.
	/// </summary>
	private static IEnumerator CheckIncomeLoop()
	{
		while (true)
		{
			yield return StartCoroutine(Wealth.CheckIncome(1f));
		}
	}

	public static new Coroutine StartCoroutine(IEnumerator routine)
	{
		return ((MonoBehaviour)Host).StartCoroutine(routine);
	}

	/// <summary>
	/// Sign-in is done (or not needed), so saves can be loaded: the first call starts online saves,
	/// later ones load the progress again for the new login. Reporting of wealth transactions starts
	/// with the first call.
	/// </summary>
	public static void OnAuthorizationSuccessSaveReady()
	{
		if (!OnlineSaves.initialized)
		{
			OnlineSaves.Init();
		}
		else
		{
			OnlineSaves.InitSystemCoroutine();
		}
		if (!wealthReported)
		{
			wealthReported = true;
			Wealth.OnAuthorized();
		}
	}

	/// <summary>
	/// Signs in with another partner on top of the current service, which the partner's service
	/// wraps and restores when its login fails or ends.
	/// </summary>
	public static void SwitchPaymentSystem(PartnerKind partner)
	{
		AbstractPaymentService current = The.paymentService;
		if (current == null)
		{
			Debug.LogError("SwitchPaymentSystem: no payment service to switch from");
			return;
		}
		if (current.GetCurrentPartnerKind() == partner)
		{
			return;
		}
		ProxyPaymentService proxy;
		switch (partner)
		{
			case PartnerKind.Facebook:
				proxy = current.gameObject.AddComponent<FacebookPlugin>();
				break;
			case PartnerKind.GooglePlus:
				proxy = current.gameObject.AddComponent<GooglePlus>();
				break;
			case PartnerKind.Kakao:
				proxy = current.gameObject.AddComponent<KakaoPaymentServiceUnity>();
				break;
			case PartnerKind.Amazon:
				proxy = current.gameObject.AddComponent<AmazonPaymentService>();
				break;
			default:
				Debug.LogError("SwitchPaymentSystem: no sign-in for " + partner);
				return;
		}
		Debug.Log("SwitchPaymentSystem: " + current.GetType().Name + " -> " + proxy.GetType().Name);
		proxy.SetPaymentService(current);
		The.paymentService = proxy;
		proxy.Init(string.Empty);
	}

	/// <summary>
	/// Called after a partner's service removed itself on logout: the server session of that
	/// login is dropped.
	/// </summary>
	public static void Deactivate()
	{
		Auth.currentAuth = null;
		IntegrationCallbacks.SyncAllLoginButtons();
	}

	public static void ShowGiftsAndBonusesPopup()
	{
		IntegrationCallbacks.ShowGiftsAndBonusesPopup();
	}

	/// <summary>
	/// Schedules the "lives full" reminder; with onlyWhenEmpty only when no life is left.
	/// </summary>
	public static void NotifyWhenLivesFull(bool onlyWhenEmpty = false)
	{
		if (Payments.PaymentServiceExists())
		{
			The.paymentService.NotifyWhenLivesFull(onlyWhenEmpty);
		}
	}

	public static bool EnabledLeaderboards()
	{
		return Payments.PaymentServiceExists() && The.paymentService.EnabledLeaderboards();
	}

	public static void ShowLeaderboard(Campaign campaign, int levelIndex)
	{
		if (Payments.PaymentServiceExists())
		{
			The.paymentService.ShowLeaderboard(campaign, levelIndex);
		}
	}

	/// <summary>
	/// VIP players get their lives back faster.
	/// </summary>
	public static bool FastRefillActive()
	{
		return Wealth.IsPremiumAccount();
	}

	/// <summary>
	/// Asks the server for this game's special events and custom prices. Events that have not
	/// expired are applied; challenges the server no longer lists are removed from progress.
	/// </summary>
	public void ProcessSpecialEvents()
	{
		Server.SendPostRequest(SpecialEventRequest.CreateRequest(GlobalSetup.gameId), (WWWRequest request) =>
		{
			List<SpecialEvent> events;
			try
			{
				events = WWWRequestEncoder.DecodeResponseArray(request, DeserializeSpecialEvent);
			}
			catch (Exception e)
			{
				Debug.LogError("Special events not received: " + e);
				return;
			}
			if (events == null)
			{
				return;
			}
			bool hasProgress = The.progress != null;
			if (hasProgress)
			{
				ProgressLogic.InvalidateChallenges();
			}
			foreach (var specialEvent in events)
			{
				if (!specialEvent.Expired())
				{
					ApplySpecialEvent(specialEvent);
				}
			}
			if (hasProgress)
			{
				ProgressLogic.CleanupChallenges();
			}
		});

		Server.SendPostRequest(CustomPricesRequest.CreateRequest(GlobalSetup.gameId), (WWWRequest request) =>
		{
			try
			{
				List<CustomPrice> prices = WWWRequestEncoder.DecodeResponseArray(request, CustomPrice.DeserializeJson);
				if (prices != null)
				{
					customPrices = prices;
				}
			}
			catch (Exception e)
			{
				Debug.LogError("Custom prices not received: " + e);
			}
		});
	}

	/// <summary>
	/// Hands an event to the part of the game it configures: a sale to SpecialSaleManager, a video
	/// ad to UnityAdManager for its place, a challenge to the progress.
	/// </summary>
	public void ApplySpecialEvent(SpecialEvent specialEvent)
	{
		if (specialEvent == null)
		{
			return;
		}
		var sale = specialEvent as SaleEvent;
		if (sale != null)
		{
			SpecialSaleManager.SetConfig(sale);
			return;
		}
		var videoAd = specialEvent as VideoAdEvent;
		if (videoAd != null)
		{
			UnityAdManager.SetConfig(videoAd.place, videoAd);
			return;
		}
		var challenge = specialEvent as ChallengeEvent;
		if (challenge != null && The.progress != null)
		{
			ProgressLogic.AddChallenge(challenge);
		}
	}

	/// <summary>
	/// The "_t" tag names the event's class.
	/// </summary>
	private static SpecialEvent DeserializeSpecialEvent(JsonObject source)
	{
		switch (source.GetString("_t"))
		{
			case "SaleEvent":
				return SaleEvent.DeserializeJson(source);
			case "VideoAdEvent":
				return VideoAdEvent.DeserializeJson(source);
			case "ChallengeEvent":
				return ChallengeEvent.DeserializeJson(source);
			default:
				return SpecialEvent.DeserializeJson(source);
		}
	}
}

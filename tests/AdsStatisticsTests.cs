using System;
using System.Collections;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.Json.Nodes;
using GameServer;
using UnityEngine;
using Xunit;

// Ads, house ads, statistics and push, against the server stand-in.
public class AdsStatisticsTests : EngineTest
{
	readonly GameServerStandIn server = new GameServerStandIn();

	public AdsStatisticsTests()
	{
		The.config.serverUrl = server.BaseUrl;
		The.config.logsUrl = server.BaseUrl + "logs";
		VgHouseAdsManager.baseurl = server.BaseUrl + "houseads";
		The.gameKind = GameKind.Campaign;
	}

	public override void Dispose()
	{
		base.Dispose();
		server.Dispose();
		// The variable is process-wide, so clearing it keeps the package marked as installed in
		// the house-ad reward test from counting in later tests.
		Environment.SetEnvironmentVariable("DEVICE_INSTALLED_PACKAGES", null);
	}

	void SignIn()
	{
		Integration.Init();
		// Signed in means both that a wealth request can be built and that progress has been
		// loaded.
		Assert.True(RunFramesUntil(() => GetWealthRequest.CreateWealthRequest() != null && The.progress != null), "not signed in");
	}

	// The game scene's logic playing level 1 of the first campaign.
	static GameLogic StartLevel()
	{
		AllLevels.InitializeLevels();
		// The levels must be registered before GetLevelConfig can look one up, and the next level
		// is set before the component exists.
		The.nextLevel = ProgressLogic.GetLevelConfig(Campaign.FirstCampaign, 1);
		var logic = new GameObject("GameLogic").AddComponent<GameLogic>();
		// Two frames let the new component start before the caller sets its score or makes it
		// lose.
		EngineHost.RunFrames(2);
		return logic;
	}

	// A confirm-style popup's prefab as the scene's PopupManager holds it.
	static void AddConfirmPrefab(PopupManager manager, Type type)
	{
		var popup = (ConfirmPopup)Prefab(manager, type);
		GameObject go = popup.gameObject;
		// The fields take components from children named Text, Ok and Cancel, and each button's
		// caption comes from a Label under that button.
		popup.text = Child<UILabel>(go, "Text");
		popup.okButton = Child<UIButton>(go, "Ok");
		popup.okLabel = Child<UILabel>(popup.okButton.gameObject, "Label");
		popup.cancelButton = Child<UIButton>(go, "Cancel");
		popup.cancelLabel = Child<UILabel>(popup.cancelButton.gameObject, "Label");
	}

	// The Splunk reporter's address: a UDP socket of the test.
	static UdpClient SplunkListener()
	{
		// Port 0 lets the system pick a free port, which is read back from the bound socket and
		// given to the game as the Splunk port; the caller owns and disposes the socket.
		var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
		The.setup.splunkDomain = "127.0.0.1";
		The.setup.splunkPort = ((IPEndPoint)udp.Client.LocalEndPoint).Port;
		The.setup.statisticEnabled = true;
		// The collector keeps its reporters for the run: start it again with this test's port.
		typeof(StatisticCollector).GetField("initilized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		((IList)typeof(StatisticCollector).GetField("reporters", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		return udp;
	}

	// The first datagram that holds a stat of that kind.
	static JsonNode Received(UdpClient udp, string kind)
	{
		JsonNode update = null;
		Assert.True(RunFramesUntil(() =>
		{
			// A datagram is read only when Available reports one waiting, so Receive never blocks
			// a frame. Datagrams of other kinds are dropped, and reading stops at the first match,
			// which leaves later datagrams queued.
			while (update == null && udp.Available > 0)
			{
				IPEndPoint from = null;
				var datagram = JsonNode.Parse(Encoding.UTF8.GetString(udp.Receive(ref from)));
				if (datagram["stats"].AsArray().Any(s => (string)s["_t"] == kind))
					update = datagram;
			}
			return update != null;
		}), "no " + kind + " datagram");
		return update;
	}

	[Fact]
	public void LostLevelIsSentAsAUdpDatagramAndToTheLogsUrl()
	{
		using UdpClient udp = SplunkListener();
		SignIn();
		GameLogic logic = StartLevel();
		// Level 1 lost by hand with 150 points: the stat must show indexTotal 1, win false, score
		// 150, and the rubies held now as finalRubies.
		logic.score = 150;
		logic.Lose(LostCondition.ManualLost, () => { });

		JsonNode update = Received(udp, "LevelStat");
		Assert.Equal(The.paymentService.GetClientId(), (string)update["clientId"]);
		Assert.Equal(The.config.bundleID, (string)update["game"]);
		JsonNode stat = update["stats"].AsArray().First(s => (string)s["_t"] == "LevelStat");
		Assert.Equal(1, (int)stat["indexTotal"]);
		Assert.False((bool)stat["win"]);
		Assert.Equal(150, (int)stat["score"]);
		Assert.Equal(Wealth.Get(WealthType.RUBIES), (int)stat["finalRubies"]);
		// The same stat must also reach the logs endpoint, found by its type tag in a log body.
		Assert.True(RunFramesUntil(() => server.logs.Any(l => l.Contains("\"LevelStat\""))), "not sent to the logs url");
	}

	[Fact]
	public void ErrorLoggedAfterTheStartReachesSplunkAsOneErrorEvent()
	{
		using UdpClient udp = SplunkListener();
		Program.StartScene0();
		// A fresh Guid makes the message unique, so the matched event can only be this one, and
		// Assert.Single shows it was reported exactly once.
		string message = "Broken " + Guid.NewGuid();
		Debug.LogError(message);
		// Flush pushes the queued error out before the socket is read.
		StatisticCollector.Flush();
		JsonNode update = Received(udp, "ErrorEvent");
		Assert.Single(update["stats"].AsArray(), s => (string)s["message"] == message && (string)s["type"] == "Error");
	}

	[Fact]
	public void LostLevelGoesOnWhenTheServersAdHasNothingToShow()
	{
		long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		// The ad event runs from one minute ago (now - 60000 ms) to an hour ahead (now + 3600000
		// ms), so it is live when the client fetches special events.
		server.specialEvents.Add(new JsonObject
		{
			["_t"] = "VideoAdEvent", ["place"] = "LoseLevelAuto", ["adType"] = "Facebook", ["data"] = "placement-1",
			["startFrom"] = now - 60000, ["startTo"] = now + 3600000,
		});
		SignIn();
		// Both the special-events fetch and a ready LoseLevelAuto timer are required, or the loss
		// would not go through the ad at all.
		Assert.True(RunFramesUntil(() => server.Requests("specialEvents/get").Length > 0 && UnityAdManager.IsTimerReady(VideoAdsPlace.LoseLevelAuto, false)), "ad event not applied");
		GameLogic logic = StartLevel();

		bool wentOn = false;
		// The callback is how Lose hands control on; it must still be called when the Facebook ad
		// has nothing to show.
		logic.Lose(LostCondition.ManualLost, () => wentOn = true);
		Assert.True(RunFramesUntil(() => wentOn, 3), "the lost level never went on");
	}

	[Fact]
	public void MoreGamesPopupTurnsTheHouseAdsIntoBannerButtons()
	{
		var manager = new GameObject("PopupManager").AddComponent<PopupManager>();
		var popup = Prefab<MoreGamesPopup>(manager);
		GameObject prefab = popup.gameObject;
		var grid = new GameObject("Grid");
		grid.transform.SetParent(prefab.transform, false);
		var button = new GameObject("Game");
		button.transform.SetParent(grid.transform, false);
		popup.gameButtonPrefab = button.AddComponent<MoreGamesPopupButton>();
		popup.gameButtonPrefab.uiTexture = button.AddComponent<UITexture>();
		popup.gameButtonPrefab.button = button.AddComponent<UIButton>();

		MoreGamesPopup.ShowPopup();
		MoreGamesPopupButton[] games = null;
		// Only buttons whose texture has arrived are counted, so the wait also covers the image
		// downloads.
		Assert.True(RunFramesUntil(() => (games = UnityEngine.Object.FindObjectsOfType<MoreGamesPopupButton>().Where(b => b.uiTexture.mainTexture != null).ToArray()).Length == 3), "banners not shown");
		// Each banner carries the picture loaded from the stand-in (1x1), not the empty placeholder.
		Assert.All(games, g => Assert.Equal(1, g.uiTexture.mainTexture.width));
	}

	// With only featured ads there is no banner for this popup; its loader goes all the same.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ExitPopupShowsABannerOfTheHouseAds(bool onlyFeaturedAds)
	{
		if (onlyFeaturedAds) server.houseAds.RemoveAll(ad => !ad.featured);
		// The banners are fetched once a run.
		typeof(ZenmerexPopupGameExit).GetField("alreadyDone", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
		var manager = new GameObject("PopupManager").AddComponent<PopupManager>();
		var popup = Prefab<ZenmerexPopupGameExit>(manager);
		GameObject prefab = popup.gameObject;
		popup.BannerImage = Child<UITexture>(prefab, "Banner");
		popup.Flashe = Child<TweenAlpha>(prefab, "Flash");
		popup.LoadingPrefab = EngineHost.NewPrefab("Loading");
		popup.MoreGamesButton = Child<UIButton>(prefab, "MoreGames");
		popup.YesButton = Child<UIButton>(prefab, "Yes");
		popup.NoButton = Child<UIButton>(prefab, "No");

		ZenmerexPopupGameExit.ShowPopup();
		UITexture banner = Shown<ZenmerexPopupGameExit>().BannerImage;
		// A banner with no children means the loader is gone. With regular ads a texture must also
		// be set, while with only featured ads an empty banner passes.
		Assert.True(RunFramesUntil(() => (onlyFeaturedAds || banner.mainTexture != null) && banner.transform.childCount == 0), "the banner never replaced the loader");
	}

	[Fact]
	public void InstalledAppOfAShownHouseAdIsRewardedOnceAtTheMenu()
	{
		AddConfirmPrefab(new GameObject("PopupManager").AddComponent<PopupManager>(), typeof(BonusPopupRuby));
		// A later start: the interstitial, as its scene holds it, shows the first house ad.
		Prefs.SetInt(PrefsKind.vginstsecondtime, 1);
		var go = new GameObject("VgInterstitial");
		// The object stays inactive while the interstitial's fields are filled and is switched on
		// only afterwards, so its start-up sees them set.
		go.SetActive(false);
		var interstitial = go.AddComponent<VgInterstitialNGUI>();
		interstitial.tempmat = new Material((Shader)null);
		interstitial.instcanvas = new GameObject("Canvas");
		interstitial.uiTexture = Child<UITexture>(go, "Banner");
		go.SetActive(true);
		// The canvas switching on is taken as the house ad being shown; CloseNow clears it before
		// the menu runs.
		Assert.True(RunFramesUntil(() => interstitial.instcanvas.activeSelf), "no house ad shown");
		interstitial.CloseNow();

		// Signed in at the menu, each time the menu opens.
		Func<BonusPopupRuby> atMenu = () =>
		{
			new GameObject("Menu").AddComponent<MainMenuUi>();
			Assert.True(RunFramesUntil(() => Auth.IsAuthorized() && The.progress != null), "not signed in");
			// The house-ads answer comes over HTTP, so a popup is waited for in real time.
			RunFramesUntil(() => UnityEngine.Object.FindObjectOfType<BonusPopupRuby>() != null, 3);
			return UnityEngine.Object.FindObjectOfType<BonusPopupRuby>();
		};
		// With no package marked as installed, the first visit to the menu offers no reward.
		Assert.Null(atMenu());
		int rubies = Wealth.Get(WealthType.RUBIES);
		Environment.SetEnvironmentVariable("DEVICE_INSTALLED_PACKAGES", "com.example.game1");
		BonusPopupRuby reward = atMenu();
		Assert.Contains("5", reward.text.text);
		// The 5 rubies are granted as the popup shows, before OK is pressed.
		Assert.Equal(rubies + 5, Wealth.Get(WealthType.RUBIES));
		Click(reward.okButton);
		Assert.True(EngineHost.RunUntil(() => UnityEngine.Object.FindObjectOfType<BonusPopupRuby>() == null, 60), "reward popup not closed");
		// A third visit after the popup closes offers and grants nothing, so the reward comes only
		// once.
		Assert.Null(atMenu());
		Assert.Equal(rubies + 5, Wealth.Get(WealthType.RUBIES));
	}

	[Fact]
	public void PushTokenIsRegisteredOnTheServer()
	{
		string token = null;
		EventHandler<Firebase.Messaging.TokenReceivedEventArgs> handler = (s, e) => token = e.Token;
		// The handler is removed right after it is added, so token keeps only a value delivered
		// during that subscription; the registered clientId must equal it.
		Firebase.Messaging.FirebaseMessaging.TokenReceived += handler;
		Firebase.Messaging.FirebaseMessaging.TokenReceived -= handler;

		SignIn();
		Assert.True(RunFramesUntil(() => server.Requests("gcm/registerv3").Length > 0), "token not registered");
		// The first registration's body carries the token and the platform, and its login token
		// must map to an account on the server.
		var body = JsonNode.Parse(server.Requests("gcm/registerv3")[0].body);
		Assert.Equal(token, (string)body["clientId"]);
		Assert.Equal("ANDROID", (string)body["platform"]);
		Assert.NotNull(server.AccountByToken(server.Requests("gcm/registerv3")[0].loginToken));
	}

	[Fact]
	public void ScheduledVideoGiftWithoutAnAdGrantsNothingAndReportsFailure()
	{
		AddConfirmPrefab(new GameObject("PopupManager").AddComponent<PopupManager>(), typeof(ConfirmPopup));
		SignIn();
		int rubies = Wealth.Get(WealthType.RUBIES);

		// The task's extra is JSON inside a string, holding taskid 5 and a videoAdReward of 10;
		// TryProcessTasks must accept it.
		Assert.True(ScheduledTasks.TryProcessTasks("{\"extra\":\"{\\\"taskid\\\":5,\\\"videoAdReward\\\":10}\"}"));
		EngineHost.RunFrames(30);
		bool asked = false;
		// The log hook is attached only around the click, so the provider's message must be logged
		// during the click itself.
		Application.LogCallback onLog = (text, stack, type) => asked |= text == "Unity Ads: no video ready for ScheduledGift";
		Application.logMessageReceived += onLog;
		UICamera.Notify(UnityEngine.Object.FindObjectOfType<ConfirmPopup>().okButton.gameObject, "OnClick", null);
		Application.logMessageReceived -= onLog;
		Assert.True(asked, "the Unity Ads provider was not asked");
		Assert.True(RunFramesUntil(() => server.Requests("task/updateStatus").Length > 0), "no task status");
		var status = JsonNode.Parse(server.Requests("task/updateStatus")[0].body);
		Assert.Equal(5, (int)status["taskId"]);
		// Task 5 is reported as failed and the rubies stay unchanged, so the reward of 10 is not
		// granted without an ad.
		Assert.Equal("{\"success\":false}", (string)status["data"]);
		Assert.Equal(rubies, Wealth.Get(WealthType.RUBIES));
	}

	[Fact]
	public void EveryTenthLevelOffersRatingUntilTheGameIsRated()
	{
		AddConfirmPrefab(new GameObject("PopupManager").AddComponent<PopupManager>(), typeof(RateGamePopup));
		AllLevels.InitializeLevels();
		The.levelAbstract = ProgressLogic.GetLevelConfig(Campaign.FirstCampaign, 1);
		// Each lookup first runs 30 frames, so a popup raised by the checks has time to open.
		Func<RateGamePopup> offered = () => { EngineHost.RunFrames(30); return UnityEngine.Object.FindObjectOfType<RateGamePopup>(); };

		// Nine checks give no offer; the tenth does, and pressing OK stores rated = 1.
		for (int i = 0; i < 9; i++)
			ZenmerexHelper.CheckZenmerexOffers();
		Assert.Null(offered());
		ZenmerexHelper.CheckZenmerexOffers();
		UICamera.Notify(offered().okButton.gameObject, "OnClick", null);
		Assert.Equal(1, Prefs.GetInt(PrefsKind.rated, 0));

		Assert.True(EngineHost.RunUntil(() => UnityEngine.Object.FindObjectOfType<RateGamePopup>() == null, 60), "rate popup not closed");
		// Ten more checks bring the count to twenty, the next tenth, so getting no popup here
		// shows that rating stops the offers.
		for (int i = 0; i < 10; i++)
			ZenmerexHelper.CheckZenmerexOffers();
		Assert.Null(offered());
	}
}

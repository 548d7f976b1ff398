/*
 * Runs the economy through the game's own sign-in. Each test gets a fresh GameServerStandIn, calls
 * SignIn, then acts through UI components wired by hand or through Wealth, Payments, Bonuses and
 * SpecialSaleManager, and checks the wealth values and the server's accounts. Store purchases are
 * expected to pay out only while Unibiller.TestPurchasesSucceed is true, so tests set it just
 * around the purchases they want paid and clear it in finally. A test that restarts the game calls
 * EngineHost.Reset and ForgetSession together before signing in again.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using GameServer;
using UnityEngine;
using Xunit;

// The economy: lives, rubies, boosters, the store, sales and bonuses, after the game's own
// sign-in (Integration.Init with the build's partner, the Play Store) against the server stand-in.
public class EconomyTests : EngineTest
{
	/// <summary>
	/// xUnit builds a new class instance for each test, so each test owns one server, disposed
	/// after the engine reset.
	/// </summary>
	readonly GameServerStandIn server = new GameServerStandIn();

	public EconomyTests()
	{
		The.config.serverUrl = server.BaseUrl;
		The.partnerSetup.partner = PartnerKind.PlaystoreAndroid;
		// Both flags are off, so the assertions see ordinary rubies and purchases.
		GlobalSetup.cheats = GlobalSetup.fakePurchases = false;
		AllLevels.InitializeLevels();
	}

	// What a new start of the game process does not keep.
	static void ForgetSession()
	{
		The.progress = null;
		The.gameLogicAbstract = null;
		OnlineSaves.initialized = false;
		IngamePopupGeneral.popups.Clear();
		Unibiller.TestReset();
		Auth.currentAuth = null;
		Auth.loginData = null;
	}

	public override void Dispose()
	{
		// The engine reset and data-folder cleanup run first; the server is disposed last.
		base.Dispose();
		server.Dispose();
	}

	/// <summary>
	/// A non-null wealth request is the test's sign-in check, and it is polled rather than awaited.
	/// </summary>
	static bool SignedIn => GetWealthRequest.CreateWealthRequest() != null;

	// The menu's start: sign-in, wealth and the progress; the scene's GUI root holds the shop.
	BuyScreenNew SignIn()
	{
		Integration.Init();
		// Sign-in is asynchronous, so frames run until both the session and the progress exist,
		// for up to 10 seconds.
		Assert.True(RunFramesUntil(() => SignedIn && The.progress != null), "not signed in");
		GameObject root = GuiBase.GetPopupParent();
		PopupManager manager = root.AddComponent<PopupManager>();
		// The shop prefab is registered on a PopupManager added to GuiBase's popup parent. The
		// bonus test later fetches that same manager with GetComponent.
		return Prefab<BuyScreenNew>(manager);
	}

	static PriceButton NewPriceButton(GameObject parent)
	{
		// This builds the smallest PriceButton its owners reach: a UIButton and two labels. The
		// lives button, the booster template and the shop template share it.
		PriceButton price = Child<PriceButton>(parent, "Price");
		price.button = price.gameObject.AddComponent<UIButton>();
		price.label = Child<UILabel>(price.gameObject, "Label");
		price.price = Child<UILabel>(price.gameObject, "Price");
		return price;
	}

	/// <summary>
	/// This is true once any BuyScreenNew is in the open-popup list, which is how a purchase that
	/// falls back to the shop is detected.
	/// </summary>
	static bool ShopShown => IngamePopupGeneral.popups.OfType<BuyScreenNew>().Any();

	[Fact]
	public void BuyLivesButtonTradesRubiesForALifeOrOpensTheShop()
	{
		SignIn();
		// One life is spent first, so the bought life has room. The assertions expect 20 starting
		// rubies and 5 lives after the buy.
		Wealth.Consume(WealthType.LIVES, 1, TransactionType.SpendLife);
		// The lives popup's button, its fields bound while inactive as the prefab holds them.
		var go = new GameObject("BuyLives");
		go.SetActive(false);
		BuyLivesButton button = go.AddComponent<BuyLivesButton>();
		button.PopupName = Child<UILabel>(go, "Name");
		button.livePanelLabel = Child<UILabel>(go, "Lives");
		button.heartIcons = new System.Collections.Generic.List<UISprite>();
		button.lifePriceButton = NewPriceButton(go);
		go.SetActive(true);

		// UICamera.Notify sends OnClick to the price button's object, which is the path a tap
		// takes.
		UICamera.Notify(button.lifePriceButton.button.gameObject, "OnClick", null);
		Assert.Equal(20 - The.rubySetup.LifeToRubyRatio, Wealth.Get(WealthType.RUBIES));
		Assert.Equal(5, Wealth.Get(WealthType.LIVES));
		Assert.False(ShopShown);

		Wealth.Consume(WealthType.LIVES, 1, TransactionType.SpendLife);
		// Rubies are set one below the ratio (with a ratio of 10, that is 9), and SyncLabels
		// refreshes the button. The click must then leave lives at 4 and open the shop.
		Wealth.Set(WealthType.RUBIES, The.rubySetup.LifeToRubyRatio - 1);
		button.SyncLabels();
		UICamera.Notify(button.lifePriceButton.button.gameObject, "OnClick", null);
		Assert.Equal(4, Wealth.Get(WealthType.LIVES));
		Assert.True(ShopShown, "the shop did not open");
	}

	[Fact]
	public void BoosterIsBoughtForItsRubyPriceOrTheShopOpens()
	{
		SignIn();
		// The buy list as its popup holds it: a hidden template button cloned per booster.
		var go = new GameObject("BuySpellList");
		go.SetActive(false);
		BuySpellList list = go.AddComponent<BuySpellList>();
		list.buttonPanel = Child<UIGrid>(go, "Grid");
		list.button = Child<BuySpellButton>(go, "Template");
		list.button.spellName = Child<UILabel>(list.button.gameObject, "Name");
		list.button.spellIcon = Child<UISprite>(list.button.gameObject, "Icon");
		list.button.spellCount = Child<UILabel>(list.button.gameObject, "Count");
		list.button.spellCountSmall = Child<UILabel>(list.button.gameObject, "CountSmall");
		list.button.priceButton = NewPriceButton(list.button.gameObject);
		go.SetActive(true);
		// One frame lets the list clone its template once per booster under the grid, before the
		// Killer clone is found by its icon's sprite name.
		EngineHost.Frame();

		BuySpellButton killer = list.buttonPanel.GetComponentsInChildren<BuySpellButton>()
			.First(b => b.spellIcon.spriteName == "BoosterKiller");
		int owned = GlobalLogic.GetBoosterCount(SpellKind.Killer);
		// A buy must cost the booster's ruby price, add 3 boosters, and show the new total on the
		// small count label.
		killer.Buy();
		Assert.Equal(20 - The.rubySetup.GetBoosterPrice(SpellKind.Killer), Wealth.Get(WealthType.RUBIES));
		Assert.Equal(owned + 3, GlobalLogic.GetBoosterCount(SpellKind.Killer));
		Assert.Equal((owned + 3).ToString(), killer.spellCountSmall.text);
		Assert.False(ShopShown);

		// The rubies left do not cover another booster, so the count must stay put and the shop
		// must open.
		killer.Buy();
		Assert.Equal(owned + 3, GlobalLogic.GetBoosterCount(SpellKind.Killer));
		Assert.True(ShopShown, "the shop did not open");
	}

	[Fact]
	public void ShopListsBoostersThatSellForRubiesOrOpenTheRubyShop()
	{
		// The shop's prefab holds a booster button template beside its pack buttons.
		BuyScreenNew shop = SignIn();
		BuyScreenItemButton template = Child<BuyScreenItemButton>(shop.gameObject, "Item");
		template.headerLabel = Child<UILabel>(template.gameObject, "Header");
		template.descrLabel = Child<UILabel>(template.gameObject, "Descr");
		template.icon = Child<UISprite>(template.gameObject, "Icon");
		template.icon2D = Child<UI2DSprite>(template.gameObject, "Icon2D");
		template.iconTexture = Child<UITexture>(template.gameObject, "Texture");
		template.itemCountDescr = Child<UILabel>(template.gameObject, "CountDescr");
		template.itemCountSmall = Child<UILabel>(template.gameObject, "Count");
		template.buyButton = NewPriceButton(template.gameObject);
		// Once this template is assigned, opening the shop clones it for each booster on sale.
		shop.itemButtonPrefab = template;

		// The Killer count is set to exactly 1 by adding 1 minus the current count (with 3 owned,
		// that adds -2), so the description uses the singular.
		GlobalLogic.AddBoosterCount(SpellKind.Killer, 1 - GlobalLogic.GetBoosterCount(SpellKind.Killer));
		PopupManager.OpenShop(ShopFocusType.Ruby);
		BuyScreenItemButton killer = Shown<BuyScreenNew>().GetComponentsInChildren<BuyScreenItemButton>()
			.First(b => b.icon.spriteName == "BoosterKiller");
		Assert.Equal("Hammer", killer.headerLabel.text);
		Assert.Equal("Destroys one piece of your choice", killer.descrLabel.text);
		Assert.Equal("You have 1 Hammer", killer.itemCountDescr.text);
		int owned = GlobalLogic.GetBoosterCount(SpellKind.Killer);
		// After the buy, rubies drop by the price and the count rises by the pack size from
		// The.rubySetup. The texts turn plural at 4, which is 1 plus a pack of 3.
		Click(killer.buyButton.button);
		Assert.Equal(20 - The.rubySetup.GetBoosterPrice(SpellKind.Killer), Wealth.Get(WealthType.RUBIES));
		Assert.Equal(owned + The.rubySetup.GetBoosterCount(SpellKind.Killer), GlobalLogic.GetBoosterCount(SpellKind.Killer));
		Assert.Equal(GlobalLogic.GetBoosterCount(SpellKind.Killer).ToString(), killer.itemCountSmall.text);
		Assert.Equal("You have 4 Hammers", killer.itemCountDescr.text);

		// Too few rubies for another: the ruby shop opens over it.
		Click(killer.buyButton.button);
		Assert.Equal(owned + The.rubySetup.GetBoosterCount(SpellKind.Killer), GlobalLogic.GetBoosterCount(SpellKind.Killer));
		// Two BuyScreenNew instances are expected: the shop already open and the ruby shop stacked
		// on it.
		Assert.Equal(2, IngamePopupGeneral.popups.OfType<BuyScreenNew>().Count());
	}

	[Fact]
	public void StorePurchaseGrantsOnlyWhenPaid()
	{
		SignIn();
		int rubies = Wealth.Get(WealthType.RUBIES);
		Payments.Purchase(PurchaseKind.purchase_120_rubies_playstore);
		Payments.Purchase(PurchaseKind.premium_account);
		// Neither purchase is paid while TestPurchasesSucceed is false, so rubies and premium
		// status must stay as they were.
		Assert.Equal(rubies, Wealth.Get(WealthType.RUBIES));
		Assert.False(Wealth.IsPremiumAccount());

		Unibiller.TestPurchasesSucceed = true;
		try
		{
			Payments.Purchase(PurchaseKind.purchase_120_rubies_playstore);
			Assert.Equal(rubies + 120, Wealth.Get(WealthType.RUBIES));
			// VIP: the enchant and its bonus rubies.
			Payments.Purchase(PurchaseKind.premium_account);
		}
		finally { Unibiller.TestPurchasesSucceed = false; }
		Assert.True(Wealth.IsPremiumAccount());
		// The total is 120 from the ruby pack plus 5 from the premium purchase.
		Assert.Equal(rubies + 120 + 5, Wealth.Get(WealthType.RUBIES));
	}

	// The Amazon and Kakao builds buy through the Play store that their sign-in wraps.
	[Theory]
	[InlineData(PartnerKind.Amazon, "AMAZON")]
	[InlineData(PartnerKind.Kakao, "KAKAO")]
	public void PartnerBuildBuysThroughItsWrappedStoreAndKeepsItsAccount(PartnerKind partner, string account)
	{
		The.partnerSetup.partner = partner;
		SignIn();
		Assert.True(RunFramesUntil(() => Auth.HasLogedInWithPartner()), "no partner sign-in");
		int rubies = Wealth.Get(WealthType.RUBIES);
		bool failed = false;
		// Without TestPurchasesSucceed, the partner build is expected to log exactly this failure
		// line. The handler is detached right after the call, so it records only this purchase.
		Application.LogCallback onLog = (text, stack, type) => failed |= text == "Purchase failed: purchase_120_rubies_playstore";
		Application.logMessageReceived += onLog;
		Payments.Purchase(PurchaseKind.purchase_120_rubies_playstore);
		Application.logMessageReceived -= onLog;
		Assert.True(failed, "the billing did not answer");
		Assert.Equal(rubies, Wealth.Get(WealthType.RUBIES));

		Unibiller.TestPurchasesSucceed = true;
		try { Payments.Purchase(PurchaseKind.purchase_120_rubies_playstore); }
		finally { Unibiller.TestPurchasesSucceed = false; }
		Assert.Equal(rubies + 120, Wealth.Get(WealthType.RUBIES));
		// Frames let the sign-in's server calls settle. Single() then requires exactly one
		// account, stored under the partner's account name.
		EngineHost.RunFrames(30);
		Assert.Equal(account, server.accounts.Values.Single().partner);
		Assert.Equal(partner, Auth.GetAuthorizationInfo().GetPartnerKind());
	}

	[Fact]
	public void TransactionThatFailsToSendIsQueuedAndRetried()
	{
		SignIn();
		// Binding to port 0 lets the OS pick a free loopback port, and stopping the listener
		// leaves a URL where nothing listens, so sends to it fail.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		The.config.serverUrl = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();

		// The 3-ruby spend cannot be sent and must be queued (count 1). Once the URL is restored,
		// the queue must empty within 30 s and the server must record -3 RUBIES.
		Wealth.Consume(WealthType.RUBIES, 3, TransactionType.ConvertRubies);
		Assert.True(RunFramesUntil(() => Wealth.GetUnreportedTransactionsCount() == 1), "the failed send was not queued");

		The.config.serverUrl = server.BaseUrl;
		Assert.True(RunFramesUntil(() => Wealth.GetUnreportedTransactionsCount() == 0, 30), "the queue was not retried");
		Assert.Equal(-3, server.accounts.Values.Single().wealth["RUBIES"]);
	}

	[Fact]
	public void RubiesGrantedByTheServerArriveWithTheWealthPoll()
	{
		SignIn();
		int rubies = Wealth.Get(WealthType.RUBIES);
		// Setting BONUS_RUBIES on the server account acts as a server grant. The client's wealth
		// poll must add the 7 rubies and the server must zero the field.
		server.accounts.Values.Single().wealth["BONUS_RUBIES"] = 7;
		Assert.True(RunFramesUntil(() => Wealth.Get(WealthType.RUBIES) == rubies + 7), "the bonus rubies did not arrive");
		Assert.True(RunFramesUntil(() => server.accounts.Values.Single().wealth["BONUS_RUBIES"] == 0), "the bonus rubies were not taken on the server");
	}

	[Fact]
	public void LifeRefillsAfterItsInterval()
	{
		SignIn();
		Wealth.Consume(WealthType.LIVES, 1, TransactionType.SpendLife);
		float delay = The.rubySetup.LifeIncomeDelay;
		// Spending a life starts the refill timer. The seconds left must sit within 5 below
		// LifeIncomeDelay, which allows for the time taken by sign-in.
		Assert.InRange(Wealth.GetSecondsTillNextWealthUpdate(WealthType.LIVES), delay - 5, delay);

		// On exit the device is asked to remind the player when the lives are full.
		string scheduled = null;
		Application.LogCallback onLog = (text, stack, type) => { if (text.StartsWith("Scheduling notification on: ")) scheduled = text; };
		Application.logMessageReceived += onLog;
		Integration.NotifyWhenLivesFull();
		Application.logMessageReceived -= onLog;
		// The captured millisecond timestamp must fall in the same window scaled by 1000. If the
		// log line is missing, the empty match makes long.Parse throw.
		long when = long.Parse(Regex.Match(scheduled ?? "", @"on: (\d+)").Groups[1].Value);
		Assert.InRange(when - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), (delay - 5) * 1000, delay * 1000);

		// The interval passes: the last refill lies one delay back and the timer is due.
		Wealth.LastHeartIncrease = Wealth.LastHeartIncrease.AddSeconds(-delay);
		Wealth.SetSecondsTilNextIncome(WealthType.LIVES, 0);
		Assert.True(RunFramesUntil(() => Wealth.Get(WealthType.LIVES) == 5, 10), "no life came back");
	}

	[Fact]
	public void FirstFacebookSignInPaysRegistrationAndDailyBonusOnceADay()
	{
		SignIn();
		// The menu's bonus popups, with the scene's popup for rubies.
		IntegrationCallbacks.ShowGiftsAndBonusesPopup = GlobalLogic.ShowGiftsAndBonusesPopup;
		var rubyPopup = Prefab<BonusPopupRuby>(GuiBase.GetPopupParent().GetComponent<PopupManager>());
		rubyPopup.text = Child<UILabel>(rubyPopup.gameObject, "Text");
		rubyPopup.okButton = Child<UIButton>(rubyPopup.gameObject, "Ok");
		int rubies = Wealth.Get(WealthType.RUBIES);
		Integration.SwitchPaymentSystem(PartnerKind.Facebook);
		// The 11 rubies are 10 for registration, which the popup names, plus 1 for day one of the
		// daily chain, as the skipped-day test also expects.
		Assert.True(RunFramesUntil(() => Wealth.Get(WealthType.RUBIES) == rubies + 11), "no registration and day-1 bonus");
		Assert.Equal("10 rubies", Shown<BonusPopupRuby>().text.text);

		// The game starts again the same day and signs in with Facebook again.
		EngineHost.Reset();
		ForgetSession();
		Integration.Init();
		Integration.SwitchPaymentSystem(PartnerKind.Facebook);
		// A second account/fba request shows that the second sign-in happened. The 30 extra frames
		// give any bonus time to arrive, and rubies must stay at +11.
		Assert.True(RunFramesUntil(() => server.Requests("account/fba").Length == 2), "no second Facebook sign-in");
		EngineHost.RunFrames(30);
		Assert.Equal(rubies + 11, Wealth.Get(WealthType.RUBIES));
	}

	// A day skipped breaks the streak: the next claim pays the first day's reward again.
	[Fact]
	public void DailyBonusAfterASkippedDayStartsTheChainAgain()
	{
		SignIn();
		IntegrationCallbacks.ShowGiftsAndBonusesPopup = GlobalLogic.ShowGiftsAndBonusesPopup;
		var holder = new BonusHistoryHolder();
		holder.AddHistory("dailyBonus", new BonusHistory(DateTime.UtcNow.AddDays(-3), 3));
		// The saved history shows a last claim 3 days ago at chain step 3. The claim must then pay
		// 1 ruby and reset chainedUse to 1.
		Bonuses.SetHistoryInPrefs(holder);
		int rubies = Wealth.Get(WealthType.RUBIES);

		Bonuses.GrantChainedBonusIfAvailable();

		Assert.Equal(rubies + 1, Wealth.Get(WealthType.RUBIES));
		Assert.Equal(1, Bonuses.GetBonusHistory().GetHistory("dailyBonus").chainedUse);
	}

	[Fact]
	public void SaleOpensInItsZoneCountsDownAndEndsWhenBought()
	{
		long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		// The server offers a SaleEvent whose start window opened a second ago and lasts an hour.
		// It triggers at WIN with chance 100, and its one offer maps
		// purchase_1500_rubies_playstore to limited_offer_n3.
		server.specialEvents.Add(new System.Text.Json.Nodes.JsonObject
		{
			["_t"] = "SaleEvent", ["id"] = 1, ["startFrom"] = now - 1000, ["startTo"] = now + 3600000,
			["durationHours"] = 1, ["cooldownHours"] = 1,
			["triggerData"] = "[{\"place\":\"WIN\",\"chance\":100}]",
			["offerData"] = "[{\"chance\":1,\"originProductId\":\"purchase_1500_rubies_playstore\",\"targetProductId\":\"limited_offer_n3\"}]",
		});
		bool configured = false;
		SpecialSalesButton.OnChangeSpecialSalesButtonState onConfig = () => configured = true;
		// The handler is attached before SignIn, so the configuration received during sign-in
		// cannot be missed, and it is removed once seen.
		SpecialSalesButton.onChangedState += onConfig;
		SignIn();
		Assert.True(RunFramesUntil(() => configured), "the sale was not configured from the server");
		SpecialSalesButton.onChangedState -= onConfig;

		// LOSE is absent from the trigger data, so it must start no offer, while WIN must.
		SpecialSaleManager.Trigger(SpecialSaleZone.LOSE);
		Assert.Null(SpecialSaleManager.ActiveOffer());
		SpecialSaleManager.Trigger(SpecialSaleZone.WIN);
		Assert.Equal(PurchaseKind.limited_offer_n3, SpecialSaleManager.ActiveOffer().targetProductId);

		// The map's sale button, as the scene holds it, shows the offer's time left counting down.
		var go = new GameObject("SaleButton");
		go.SetActive(false);
		go.AddComponent<UIButton>();
		SpecialSalesButton button = go.AddComponent<SpecialSalesButton>();
		button.remainingTimer = go.AddComponent<CountDown>();
		button.remainingTimer.label = go.AddComponent<UILabel>();
		go.SetActive(true);
		Assert.True(go.activeSelf);
		EngineHost.RunFrames(60);
		// The offer lasts durationHours = 1, that is 3600 s. The range allows 2 to 10 s to have
		// passed, so the label reads 00:59:5x.
		Assert.InRange(button.remainingTimer.GetRemainingSeconds(), 3590, 3598);
		Assert.StartsWith("00:59:5", button.remainingTimer.label.text);

		// Buying the offer sells its target with the origin's rubies and ends the sale.
		int rubies = Wealth.Get(WealthType.RUBIES);
		Unibiller.TestPurchasesSucceed = true;
		// Buying the origin product must grant its 1500 rubies, clear the offer and deactivate the
		// sale button.
		try { Payments.Purchase(PurchaseKind.purchase_1500_rubies_playstore); }
		finally { Unibiller.TestPurchasesSucceed = false; }
		Assert.Equal(rubies + 1500, Wealth.Get(WealthType.RUBIES));
		Assert.Null(SpecialSaleManager.ActiveOffer());
		Assert.False(go.activeSelf);
	}
}

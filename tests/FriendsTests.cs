/*
 * Exercises friends, gifts, the mailbox and the partner sign-ins end to end against a
 * GameServerStandIn whose accounts for two friends are seeded in the constructor. SIGNIN_*
 * environment variables give the sign-in its player id, name and friend list. Tests start the menu
 * scene, click hand-wired popups, post requests as a friend with FriendSends, and poll with
 * RunFramesUntil until the server's recorded requests, the accounts' gifts or the client's mailbox
 * reach the expected state. Dispose clears the variables after the engine reset and server
 * shutdown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using GameServer;
using UnityEngine;
using Xunit;

// Friends, gifts and the mailbox, and the partner sign-ins: the menu scene signs in with
// the build's store, the player logs in with Facebook (the sign-in stand-in gives the player and
// their friends) and the game server stand-in carries friends, gifts and scores.
public class FriendsTests : EngineTest
{
	readonly GameServerStandIn server = new GameServerStandIn();
	/// <summary>
	/// All popup prefabs of a test are added to this one manager on the popup parent before it is
	/// awakened.
	/// </summary>
	readonly PopupManager manager;

	public FriendsTests()
	{
		The.config.serverUrl = server.BaseUrl;
		The.partnerSetup.partner = PartnerKind.PlaystoreAndroid;
		Friends.UpdateFriends(null);
		AllLevels.InitializeLevels();
		manager = GuiBase.GetPopupParent().AddComponent<PopupManager>();
		Environment.SetEnvironmentVariable("SIGNIN_PLAYER_ID", "fb-me");
		Environment.SetEnvironmentVariable("SIGNIN_PLAYER_NAME", "Me");
		// SIGNIN_FRIENDS holds comma-separated uid:name pairs.
		Environment.SetEnvironmentVariable("SIGNIN_FRIENDS", "fb-ann:Ann,fb-bob:Bob,fb-cid:Cid");
		// Ann and Bob play the game; Cid does not.
		foreach (string friend in new[] { "ann", "bob" })
			server.accounts["FACEBOOK:fb-" + friend] = new GameServerStandIn.Account { partner = "FACEBOOK", uid = "fb-" + friend, name = friend, token = "token-" + friend };
	}

	public override void Dispose()
	{
		base.Dispose();
		server.Dispose();
		foreach (string setting in new[] { "SIGNIN_PLAYER_ID", "SIGNIN_PLAYER_NAME", "SIGNIN_FRIENDS" })
			Environment.SetEnvironmentVariable(setting, null);
	}

	static bool SignedIn => GetWealthRequest.CreateWealthRequest() != null;
	/// <summary>
	/// This stays null until the sign-in creates the player's account on the server, and
	/// GetValueOrDefault avoids a KeyNotFoundException before then.
	/// </summary>
	GameServerStandIn.Account Me => server.accounts.GetValueOrDefault("FACEBOOK:fb-me");


	/// <summary>
	/// This hides EngineTest.Shown. Instead of searching the scene for an active object, it polls
	/// the open-popup list for an exact type match, so a subclass does not count, then runs 30
	/// frames for the popup's opening.
	/// </summary>
	static new T Shown<T>() where T : IngamePopupGeneral
	{
		T popup = null;
		Assert.True(RunFramesUntil(() => (popup = IngamePopupGeneral.popups.OfType<T>().FirstOrDefault(p => p.GetType() == typeof(T))) != null), typeof(T).Name + " not shown");
		EngineHost.RunFrames(30);
		return popup;
	}

	// The menu scene: its GUI root with the popups' prefabs, then its root component, which signs in.
	void StartMenu()
	{
		SmallItemPopup confirm = Prefab<SmallItemPopup>(manager);
		confirm.text = Child<UILabel>(confirm.gameObject, "Text");
		confirm.okButton = Child<UIButton>(confirm.gameObject, "Ok");
		confirm.cancelButton = Child<UIButton>(confirm.gameObject, "Cancel");
		SendGiftPopup send = Prefab<SendGiftPopup>(manager);
		send.Loading = Child<UISprite>(send.gameObject, "Loading");
		send.PhotoTexture = Child<UITexture>(send.gameObject, "Photo");
		send.FriendNameLabel = Child<UILabel>(send.gameObject, "Name");
		send.SendGiftButton = Child<UIButton>(send.gameObject, "Send");
		ReceivedGiftPopup received = Prefab<ReceivedGiftPopup>(manager);
		received.Loading = Child<UISprite>(received.gameObject, "Loading");
		received.PhotoTexture = Child<UITexture>(received.gameObject, "Photo");
		received.PopupName = Child<UILabel>(received.gameObject, "Title");
		received.PopupDescr = Child<UILabel>(received.gameObject, "Text");
		received.GiftBackButton = Child<UIButton>(received.gameObject, "GiftBack");
		received.CloseButton = Child<UIButton>(received.gameObject, "Close");
		RequestGiftPopup request = Prefab<RequestGiftPopup>(manager);
		request.Loading = Child<UISprite>(request.gameObject, "Loading");
		request.PhotoTexture = Child<UITexture>(request.gameObject, "Photo");
		request.FriendNameLabel = Child<UILabel>(request.gameObject, "Name");
		request.PopupDescription = Child<UILabel>(request.gameObject, "Text");
		// The request popup's buttons are later found by name with transform.Find, so they are
		// bound through EventDelegate rather than stored in fields.
		EventDelegate.Set(Child<UIButton>(request.gameObject, "Accept").onClick, request.AcceptRequest);
		EventDelegate.Set(Child<UIButton>(request.gameObject, "Decline").onClick, request.DeclineRequest);
		MailBoxPopup mail = Prefab<MailBoxPopup>(manager);
		mail.panel = Child<UIWidget>(mail.gameObject, "Panel").gameObject;
		mail.buttonPrefab = Child<MailBoxButton>(mail.gameObject, "Row");
		mail.buttonPrefab.textLabel = Child<UILabel>(mail.buttonPrefab.gameObject, "Text");
		mail.buttonPrefab.acceptButton = Child<UIButton>(mail.buttonPrefab.gameObject, "Accept");
		mail.selectAllButton = Child<UIToggle>(mail.gameObject, "All");
		mail.acceptButton = Child<UIButton>(mail.gameObject, "AcceptAll");
		mail.noMessagesObject = Child<UILabel>(mail.gameObject, "Empty").gameObject;
		// Prefab already awakens the manager for each popup. This call runs again after every
		// child widget is bound.
		manager.ManualAwake();
		// BuildMenuScene starts the sign-in, and the poll waits for both the session and the
		// progress.
		Program.BuildMenuScene();
		Assert.True(RunFramesUntil(() => SignedIn && The.progress != null), "not signed in");
	}

	void SignInWithFacebook()
	{
		StartMenu();
		Integration.SwitchPaymentSystem(PartnerKind.Facebook);
		// Friends appear only after the Facebook sign-in has matched the friend list, so the poll
		// waits on the count.
		Assert.True(RunFramesUntil(() => Friends.GetFriendsCount() > 0), "no friends listed");
	}

	// What a friend's game sends the server.
	void FriendSends(string friend, string type, string id = "")
	{
		using (var client = new HttpClient())
		{
			// The JSON is built by concatenation, so type and id must not contain quotes. The
			// loginToken header authenticates the post as that friend's seeded account.
			var body = new StringContent("{\"_t\":\"GiftRequest\",\"uids\":[\"fb-me\"],\"type\":\"" + type + "\",\"id\":\"" + id + "\"}", Encoding.UTF8, "application/json");
			body.Headers.Add("loginToken", "token-" + friend);
			// Result blocks until the server answers, so the request is recorded before the test
			// goes on.
			Assert.True(client.PostAsync(server.BaseUrl + "friends/gift", body).Result.IsSuccessStatusCode);
		}
	}

	[Fact]
	public void FacebookLoginButtonSignsInAndListsTheFriendsWhoPlay()
	{
		StartMenu();
		var go = new GameObject("LoginButtons");
		go.SetActive(false);
		LoginButtons buttons = go.AddComponent<LoginButtons>();
		buttons.fbLoginButton = Child<UIButton>(go, "Facebook");
		go.SetActive(true);

		// The click alone must switch to the Facebook partner.
		Click(buttons.fbLoginButton);

		Assert.True(RunFramesUntil(() => Friends.GetFriendsCount() > 0), "no friends listed");
		Assert.Equal(PartnerKind.Facebook, The.paymentService.GetCurrentPartnerKind());
		// Reflection reads AuthData's private loginToken to check that the session holds the token
		// the server gave the player's account.
		Assert.Equal(Me.token, typeof(AuthData).GetField("loginToken", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Auth.currentAuth));
		Assert.Equal("Me", Me.name);
		// Only the two friends with accounts are listed, and names are sorted for a stable
		// comparison.
		Assert.Equal(new[] { "Ann", "Bob" }, Friends.GetFriends().Select(f => f.name).OrderBy(n => n));
	}

	[Fact]
	public void GooglePlayGamesLoginSignsInAndListsTheFriendsWhoPlay()
	{
		StartMenu();

		Integration.SwitchPaymentSystem(PartnerKind.GooglePlus);

		Assert.True(RunFramesUntil(() => Friends.GetFriendsCount() > 0), "no friends listed");
		Assert.Equal(PartnerKind.GooglePlus, The.paymentService.GetCurrentPartnerKind());
		// The Play Games sign-in reuses SIGNIN_PLAYER_ID, so the account is keyed ANDROID:fb-me.
		Assert.True(server.accounts.ContainsKey("ANDROID:fb-me"), "not signed in with the Play Games id");
	}

	[Fact]
	public void KakaoBuildSignsInWithKakaoAndListsTheFriendsWhoPlay()
	{
		The.partnerSetup.partner = PartnerKind.Kakao;

		StartMenu();

		Assert.True(RunFramesUntil(() => Friends.GetFriendsCount() > 0), "no friends listed");
		// As with Play Games, the Kakao build's account takes the same player id under the KAKAO
		// prefix.
		Assert.True(server.accounts.ContainsKey("KAKAO:fb-me"), "not signed in with the Kakao id");
	}

	[Fact]
	public void AmazonBuildSignsInOnceWithAmazonAndSyncsFriends()
	{
		The.partnerSetup.partner = PartnerKind.Amazon;

		StartMenu();

		// Exactly one friends/sync is expected, sent with the Amazon account's token. There must
		// also be one account/deviceauth and no account/googleadid request.
		Assert.True(RunFramesUntil(() => server.Requests("friends/sync").Length == 1), "no friends sync");
		GameServerStandIn.Account amazon = server.accounts["AMAZON:fb-me"];
		Assert.Equal(amazon.token, server.Requests("friends/sync")[0].loginToken);
		Assert.Single(server.Requests("account/deviceauth"));
		Assert.Empty(server.Requests("account/googleadid"));
		Assert.Equal(PartnerKind.Amazon, Auth.GetAuthorizationInfo().GetPartnerKind());
	}

	[Fact]
	public void LifeSentToAFriendReachesTheFriendOncePerPause()
	{
		SignInWithFacebook();
		var face = new GameObject("Face").AddComponent<FriendButtonUnity>();
		face.friendInfo = Friends.GetFriendInfo("fb-ann");

		// OnMouseDownCustom on a face bound to the friend's info opens the send popup, and sending
		// then asks for confirmation in a SmallItemPopup.
		face.OnMouseDownCustom();
		Click(Shown<SendGiftPopup>().SendGiftButton);
		Click(Shown<SmallItemPopup>().okButton);

		Assert.True(RunFramesUntil(() => server.accounts["FACEBOOK:fb-ann"].gifts.Count == 1), "the life did not reach the server");
		var gift = server.accounts["FACEBOOK:fb-ann"].gifts[0];
		Assert.Equal("LIFE", (string)gift["type"]);
		Assert.Equal("fb-me", (string)gift["uid"]);
		// The pause applies per friend: after sending, the recipient cannot be asked for a LIFE,
		// while the other friend still can.
		Assert.True(RunFramesUntil(() => !Friends.GetFriendInfo("fb-ann").CanRequest(GiftType.LIFE)), "the friend's pause did not start");
		Assert.True(Friends.GetFriendInfo("fb-bob").CanRequest(GiftType.LIFE));
	}

	// The mailbox may already be open, still empty, when the life arrives.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void LifeFromAFriendLandsInTheMailboxAndIsGivenWhenAccepted(bool mailboxOpenBefore)
	{
		SignInWithFacebook();
		// A life is spent first, so accepting the gift has room to add one.
		Wealth.Consume(WealthType.LIVES, 1, TransactionType.SpendLife);
		int lives = Wealth.Get(WealthType.LIVES);
		if (mailboxOpenBefore) MailBoxPopup.ShowPopup();

		FriendSends("ann", "LIFE");

		ReceivedGiftPopup received = Shown<ReceivedGiftPopup>();
		Assert.Contains("Ann", received.PopupName.text);
		Assert.Equal(1, The.progress.mailbox.Count());
		// Escape is held for exactly one frame, so the back key acts once, closing the
		// received-gift popup, and the mailbox must show next.
		Input.SetKey(KeyCode.Escape, true);
		EngineHost.Frame();
		Input.SetKey(KeyCode.Escape, false);
		MailBoxPopup mail = Shown<MailBoxPopup>();
		Click(mail.acceptButton);

		Assert.Equal(lives + 1, Wealth.Get(WealthType.LIVES));
		Assert.Equal(0, The.progress.mailbox.Count());
	}

	[Fact]
	public void FriendsRequestForALifeIsRejected()
	{
		SignInWithFacebook();

		// A GIFT-type request from a friend arrives as a request for a life.
		FriendSends("bob", "GIFT");

		RequestGiftPopup request = Shown<RequestGiftPopup>();
		Assert.Equal("Bob", request.FriendNameLabel.text);
		// Decline is clicked through its object found by name. The server must receive a REJECT,
		// the mailbox must empty, and the friend must receive nothing.
		Click(request.transform.Find("Decline"));

		Assert.True(RunFramesUntil(() => server.Requests("friends/gift").Any(r => r.body.Contains("REJECT"))), "the rejection did not reach the server");
		Assert.Equal(0, The.progress.mailbox.Count());
		Assert.Empty(server.accounts["FACEBOOK:fb-bob"].gifts);
	}

	// With two requests pending, the shown popup accepts both, its own one too.
	[Fact]
	public void AcceptingARequestWithAnotherPendingAcceptsBoth()
	{
		SignInWithFacebook();
		FriendSends("ann", "GIFT");
		FriendSends("bob", "GIFT");
		RequestGiftPopup request = Shown<RequestGiftPopup>();
		// The first popup shows before the second request is in the mailbox, so the count is
		// polled to 2 before clicking.
		Assert.True(RunFramesUntil(() => The.progress.mailbox.Count() == 2), "the second request did not arrive");

		Click(request.transform.Find("Accept"));

		Assert.True(RunFramesUntil(() => server.Requests("friends/gift").Count(r => r.body.Contains("ACCEPT")) == 2), "not both requests were accepted");
		Assert.Equal(0, The.progress.mailbox.Count());
	}

	[Fact]
	public void WinShowsTheLevelsFriendScoresSortedWithPlaces()
	{
		// Each friend's FirstCampaign record maps level 1 to a pair whose first int is the score,
		// as the assertions check.
		server.accounts["FACEBOOK:fb-ann"].wins["FirstCampaign"] = new SortedDictionary<int, (int, int)> { { 1, (1500, 2) } };
		server.accounts["FACEBOOK:fb-bob"].wins["FirstCampaign"] = new SortedDictionary<int, (int, int)> { { 1, (3000, 3) } };
		SignInWithFacebook();
		ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 1, 2000);
		The.levelAbstract = ProgressLogic.GetLevelConfig(Campaign.FirstCampaign, 1);
		// The game scene's logic, its level just won (inactive: not playing).
		var game = new GameObject("GameLogic");
		game.SetActive(false);
		The.gameLogicAbstract = game.AddComponent<GameLogic>();
		// Level 1 is completed locally with 2000 and the logic's score matches, so the player's
		// row falls between the two friends.
		The.gameLogicAbstract.score = 2000;
		WinLevelPopup win = Prefab<WinLevelPopup>(manager);
		win.PlayButton = Child<UIButton>(win.gameObject, "Replay");
		win.NextButton = Child<UIButton>(win.gameObject, "Next");
		win.QuitButton = Child<UIButton>(win.gameObject, "Quit");
		win.loginButton = Child<LoginButtons>(win.gameObject, "Login");
		win.friendScores = Child<FriendsScores>(win.gameObject, "Scores");
		win.friendScores.friendListPanel = Child<UIScrollView>(win.friendScores.gameObject, "List");
		win.friendScores.noFriendsLabel = Child<UILabel>(win.friendScores.gameObject, "NoFriends");
		// The row template is a child of the win popup, not of the list, so only its clones under
		// friendListPanel are found there.
		FriendScore row = win.friendScores.friendScorePrefab = Child<FriendScore>(win.gameObject, "Row");
		row.placeLabel = Child<UILabel>(row.gameObject, "Place");
		row.nameLabel = Child<UILabel>(row.gameObject, "Name");
		row.scoreLabel = Child<UILabel>(row.gameObject, "Score");
		row.dragScroll = row.gameObject.AddComponent<UIDragScrollView>();
		manager.ManualAwake();

		WinLevelPopup.ShowPopup(() => { });

		FriendsScores scores = Shown<WinLevelPopup>().friendScores;
		FriendScore[] rows = null;
		// Rows fill in once the server answers, so the poll waits for three rows with their places
		// set.
		Assert.True(RunFramesUntil(() => (rows = scores.friendListPanel.GetComponentsInChildren<FriendScore>()).Length == 3 && rows.All(r => r.placeLabel.text != "")), "the friends' scores did not come back");
		// Rows are laid out top-down, so descending local y gives display order: highest score
		// first, places 1 to 3.
		rows = rows.OrderByDescending(r => r.transform.localPosition.y).ToArray();
		Assert.Equal(new[] { "Bob", "Me", "Ann" }, rows.Select(r => r.nameLabel.text));
		Assert.Equal(new[] { "3000", "2000", "1500" }, rows.Select(r => r.scoreLabel.text));
		Assert.Equal(new[] { "1", "2", "3" }, rows.Select(r => r.placeLabel.text));
	}

	[Fact]
	public void WinPopupsLeaderboardButtonOpensThatLevelsLeaderboard()
	{
		// Two leaderboard ids are configured, and the level 2 win must pick the second one.
		The.config.leaderboardsGooglePlayDict = new Dictionary<string, string> { { "LEAD_1", "board-1" }, { "LEAD_2", "board-2" } };
		StartMenu();
		Integration.SwitchPaymentSystem(PartnerKind.GooglePlus);
		Assert.True(RunFramesUntil(Integration.EnabledLeaderboards), "Play Games not signed in");
		The.levelAbstract = ProgressLogic.GetLevelConfig(Campaign.FirstCampaign, 2);
		WinLevelPopup win = Prefab<WinLevelPopup>(manager);
		win.PlayButton = Child<UIButton>(win.gameObject, "Replay");
		win.NextButton = Child<UIButton>(win.gameObject, "Next");
		win.QuitButton = Child<UIButton>(win.gameObject, "Quit");
		win.loginButton = Child<LoginButtons>(win.gameObject, "Login");
		win.loginButton.leaderBoardsButton = Child<UIButton>(win.loginButton.gameObject, "Leaderboards");
		manager.ManualAwake();
		string shown = null;
		// The handler captures the line the Play Games layer logs for the leaderboard it would
		// show.
		Application.LogCallback onLog = (text, stack, type) => { if (text.StartsWith("PlayGames: leaderboard UI")) shown = text; };
		Application.logMessageReceived += onLog;
		try
		{
			WinLevelPopup.ShowPopup(() => { });
			Click(Shown<WinLevelPopup>().loginButton.leaderBoardsButton);
		}
		finally
		{
			Application.logMessageReceived -= onLog;
			// The dictionary is emptied in finally, so later tests see no leaderboards even if the
			// click fails.
			The.config.leaderboardsGooglePlayDict = new Dictionary<string, string>();
		}

		Assert.Equal("PlayGames: leaderboard UI board-2 (not shown)", shown);
	}

	[Fact]
	public void AskButtonAsksTheFriendsForLivesOncePerPause()
	{
		AskMassGiftPopup ask = Prefab<AskMassGiftPopup>(manager);
		ask.existingFriendsPanel = Child<UIWidget>(ask.gameObject, "Friends").gameObject;
		ask.sendGiftsButton = Child<UIButton>(ask.gameObject, "Send");
		FriendButton pick = ask.extistingFriendButtonPrefab = Child<FriendButton>(ask.gameObject, "Pick");
		pick.checkbox = Child<UIToggle>(pick.gameObject, "Check");
		// The two outcome popups are registered without widgets; the test only needs the timer
		// popup to be shown.
		Prefab<MultipleGiftSentPopup>(manager);
		Prefab<GiftNotSentTimerPopup>(manager);
		SignInWithFacebook();
		var go = new GameObject("AskLives");
		go.SetActive(false);
		AskLivesButton button = go.AddComponent<AskLivesButton>();
		button.AskLifeButton = Child<UIButton>(go, "Button");
		go.SetActive(true);

		Click(button.AskLifeButton);
		Click(Shown<AskMassGiftPopup>().sendGiftsButton);
		Click(Shown<SmallItemPopup>().okButton);

		// Both friends must receive a GIFT request, and afterwards Friends.CanRequest must be
		// false, so a second click shows the timer popup instead of sending.
		Assert.True(RunFramesUntil(() => new[] { "ann", "bob" }.All(f => server.accounts["FACEBOOK:fb-" + f].gifts.Any(g => (string)g["type"] == "GIFT"))), "the request did not reach both friends");
		Assert.True(RunFramesUntil(() => !Friends.CanRequest(GiftType.GIFT)), "the friends' pause did not start");
		Click(button.AskLifeButton);
		Shown<GiftNotSentTimerPopup>();
	}

	static NameSelector NewNameSelector()
	{
		var go = new GameObject("Name");
		go.SetActive(false);
		NameSelector selector = go.AddComponent<NameSelector>();
		selector.input = Child<UIInput>(go, "Input");
		go.SetActive(true);
		// The selector is bound while inactive, then activated and given one frame to set up its
		// input before it is used.
		EngineHost.Frame();
		return selector;
	}

	[Fact]
	public void PlayersNameIsProposedThenKeptAsTyped()
	{
		NameSelector selector = NewNameSelector();
		Assert.False(string.IsNullOrEmpty(selector.GetName()), "no name proposed");

		// The name is typed with surrounding spaces, and a new selector must read it back trimmed.
		selector.input.value = "  Zed ";

		Assert.Equal("Zed", NewNameSelector().GetName());
	}
}

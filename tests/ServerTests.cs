/*
 * Tests sign-in and server traffic against a GameServerStandIn: the payment service picked for
 * each partner, token storage and use, refused logins, an offline start with a later retry,
 * decoding of error answers, and the menu's login panel with logout and unregister. The
 * constructor aims the config at the server, sets the Play Store Android partner, resets
 * Auth.isReady and routes IntegrationCallbacks so that login failures land in loginFailed and
 * button syncs reach LoginButtons. Token reads AuthData's private loginToken by reflection. Menu
 * tests first build the login panel and popup manager (BuildMenuScene), then sign in and load the
 * menu (StartMenu), then drive it with SignInWithKakao and Confirm.
 */
using System;
using System.Linq;
using System.Reflection;
using GameServer;
using UnityEngine;
using Xunit;

public class ServerTests : EngineTest
{
	/// <summary>
	/// Not readonly: the offline test replaces it with a server on the same port.
	/// </summary>
	GameServerStandIn server = new GameServerStandIn();
	/// <summary>
	/// Set by the OnLoginFailed callback; null until a login is refused.
	/// </summary>
	string loginFailed;

	public ServerTests()
	{
		The.config.serverUrl = server.BaseUrl;
		The.partnerSetup.partner = PartnerKind.PlaystoreAndroid;
		Auth.isReady = false;
		AllLevels.InitializeLevels();
		IntegrationCallbacks.OnLoginFailed = message => loginFailed = message;
		IntegrationCallbacks.SyncAllLoginButtons = LoginButtons.SyncAllLoginButtons;
	}

	public override void Dispose()
	{
		// Undoes StartMenu's addition of Kakao to the supported partners.
		The.config.supportedPartnersSet.Remove(PartnerKind.Kakao);
		server.Dispose();
		base.Dispose();
	}

	/// <summary>
	/// When signed out, the token is read from a new AuthData(null) instead of failing on a null.
	/// </summary>
	static string Token => (string)typeof(AuthData).GetField("loginToken", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Auth.currentAuth ?? new AuthData(null));
	static bool SavesReady => Saves.isReady;

	void SignIn()
	{
		Integration.Init();
		Assert.True(RunFramesUntil(() => Auth.currentAuth != null && SavesReady), "not signed in");
	}

	[Fact]
	public void MenuRootStartsIntegrationWithThePartnersPaymentService()
	{
		Program.BuildMenuScene();

		Assert.IsType<AndroidPlayStore>(The.paymentService);
		Assert.True(RunFramesUntil(() => server.Requests("account/googleadid").Length == 1), "the payment service did not start the sign-in");
	}

	[Fact]
	public void XiaomiBuildReachesTheMenuSignedInWithItsProgress()
	{
		The.partnerSetup.partner = PartnerKind.Xiaomi;
		EngineHost.RegisterScene(1, "Menu", Program.BuildMenuScene);
		// The loader scene of a Xiaomi build: the loader waits, disabled, for the Xiaomi login.
		var loader = new GameObject("Loader");
		// The loader is built inactive and disabled, so it does nothing until the Xiaomi login
		// lets it go.
		loader.SetActive(false);
		loader.AddComponent<LoaderLogic>().loadingObject = new GameObject("Loading");
		loader.GetComponent<LoaderLogic>().enabled = false;
		var xiaomi = new GameObject("XiaomiLoader");
		xiaomi.SetActive(false);
		xiaomi.AddComponent<XiaomiLoader>().loader = loader;
		xiaomi.SetActive(true);

		// Within 20 frames the game must be on build index 1 with auth, saves and progress ready.
		Assert.True(RunFramesUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 1 && Auth.isReady && SavesReady && The.progress != null, 20), "not signed in on the menu");
		Assert.IsType<XiaomiPaymentService>(The.paymentService);
	}

	[Fact]
	public void SignInStoresTheTokenAndTheNextRequestCarriesIt()
	{
		SignIn();

		GameServerStandIn.Account account = server.accounts.Values.Single();
		Assert.Equal(account.token, Token);
		// The next request after sign-in must carry the token the server issued.
		Assert.True(RunFramesUntil(() => server.Requests("specialEvents/get").Length == 1));
		Assert.Equal(account.token, server.Requests("specialEvents/get")[0].loginToken);
	}

	[Fact]
	public void RefusedLoginClearsTheSavedLogin()
	{
		// The saved login matches this account's email but the saved password differs, so the
		// server refuses it.
		server.accounts["googleadid:other-device"] = new GameServerStandIn.Account { partner = "googleadid", uid = "other-device", email = "me@example.com", password = "secret" };
		Prefs.SetString(PrefsKind.login, "me@example.com");
		Prefs.SetString(PrefsKind.password, "guess");

		Integration.Init();

		Assert.True(RunFramesUntil(() => loginFailed != null), "the refusal was not reported");
		Assert.Equal("LoginCredentialsWrong", loginFailed);
		// A refusal empties both the saved login and the password.
		Assert.Equal("", Prefs.GetString(PrefsKind.login, ""));
		Assert.Equal("", Prefs.GetString(PrefsKind.password, ""));
		Assert.Null(Auth.currentAuth);
	}

	[Fact]
	public void OfflineTheGameGoesOnAndSignsInWhenTheServerIsBack()
	{
		// The port is kept so the server can come back at the same URL.
		int port = new Uri(server.BaseUrl).Port;
		server.Dispose();

		Integration.Init();
		Assert.True(RunFramesUntil(() => Auth.isReady && SavesReady), "the game waits for the server");
		// One frame is enough to show that no sign-in happens while the server is down.
		Assert.False(RunFramesUntil(() => Auth.currentAuth != null, 1));

		server = new GameServerStandIn(port);
		// Within 30 frames a retry must find the server again and sign in.
		Assert.True(RunFramesUntil(() => Auth.currentAuth != null, 30), "no retry reached the server");
		Assert.Equal(server.accounts.Values.Single().token, Token);
	}

	[Fact]
	public void ServerErrorAnswerBecomesErrorException()
	{
		// A stale token makes the server answer 401 with AuthenticationException.
		Auth.currentAuth = new AuthData("stale");
		ErrorException error = null;

		// Decoding happens in the callback; Assert.Throws catches the ErrorException so the test
		// can check its fields.
		Server.SendPostRequest(SaveInfoRequest.CreateSaveInfoRequest(), www =>
			error = Assert.Throws<ErrorException>(() => WWWRequestEncoder.DecodeResponse(www, SaveLogInfo.Deserialize)));

		Assert.True(RunFramesUntil(() => error != null), "no answer");
		Assert.Equal("AuthenticationException", error.error);
		Assert.Equal(401, error.code);
	}

	// The menu scene's login panel (partner buttons, login and logout panels) and the popup
	// manager with the confirmation popup, as the scene holds them.
	static void BuildMenuScene()
	{
		var manager = new GameObject("PopupManager").AddComponent<PopupManager>();
		SmallItemPopup prefab = Prefab<SmallItemPopup>(manager);
		GameObject prefabObject = prefab.gameObject;
		prefab.text = Child<UILabel>(prefabObject, "Text");
		prefab.okButton = Child<UIButton>(prefabObject, "Ok");
		prefab.cancelButton = Child<UIButton>(prefabObject, "Cancel");

		var go = new GameObject("LoginButtons");
		go.SetActive(false);
		LoginButtons buttons = go.AddComponent<LoginButtons>();
		// Facebook is button 0 and Kakao button 1, the index SignInWithKakao clicks.
		foreach (PartnerKind partner in new[] { PartnerKind.Facebook, PartnerKind.Kakao })
		{
			PartnerLoginButton button = Child<UIButton>(go, partner.ToString()).gameObject.AddComponent<PartnerLoginButton>();
			button.partner = partner;
			buttons.partnerButtons.Add(button);
		}
		buttons.loginButtonPanel = new GameObject("LoginPanel");
		buttons.logoutButtonPanel = new GameObject("LogoutPanel");
		buttons.logoutButton = Child<UIButton>(go, "Logout");
		buttons.unregisterButton = Child<UIButton>(go, "Unregister");
		go.SetActive(true);
	}

	static LoginButtons Buttons => UnityEngine.Object.FindObjectOfType<LoginButtons>();

	// Signed in with the default service, on the menu of a build that offers Kakao.
	void StartMenu()
	{
		The.config.supportedPartnersSet.Add(PartnerKind.Kakao);
		SignIn();
		EngineHost.RegisterScene(1, "Menu", BuildMenuScene);
		UnityEngine.SceneManagement.SceneManager.LoadScene(1);
		EngineHost.Frame();
	}

	GameServerStandIn.Account SignInWithKakao()
	{
		Click(Buttons.partnerButtons[1].button);
		// Waits until the server's account for the current token is a Kakao one.
		Assert.True(RunFramesUntil(() => server.AccountByToken(Token)?.partner == "KAKAO"), "no Kakao sign-in");
		EngineHost.Frame();
		return server.AccountByToken(Token);
	}

	// Yes on the confirmation, after which the menu loads again.
	void Confirm(UIButton button)
	{
		LoginButtons menu = Buttons;
		Click(button);
		// Thirty frames give the confirmation popup time to open before its Ok is clicked.
		EngineHost.RunFrames(30);
		Click(UnityEngine.Object.FindObjectOfType<SmallItemPopup>().okButton);
		// The search must find a different LoginButtons from before, which shows the menu scene
		// loaded again.
		Assert.True(RunFramesUntil(() => Buttons != null && Buttons != menu), "the menu did not load again");
		EngineHost.Frame();
	}

	[Fact]
	public void LogoutAndUnregisterButtonsEndTheSessionAndDeleteTheAccount()
	{
		StartMenu();
		SignInWithKakao();
		Prefs.SetInt(PrefsKind.userAgreementAccepted, 1);

		Confirm(Buttons.logoutButton);
		Assert.Null(Auth.currentAuth);
		// The default of 1 means a 0 here was written, not just missing.
		Assert.Equal(0, Prefs.GetInt(PrefsKind.userAgreementAccepted, 1));
		Assert.IsType<AndroidPlayStore>(The.paymentService);

		GameServerStandIn.Account kakao = SignInWithKakao();
		Confirm(Buttons.unregisterButton);
		Assert.True(RunFramesUntil(() => server.AccountByToken(kakao.token) == null), "account/deleteAccount did not reach the server");
		Assert.Null(Auth.currentAuth);
	}

	[Fact]
	public void LoginPanelNamesEveryPartner()
	{
		// The build's partner is restored in finally, since the loop overwrites it.
		PartnerKind build = The.config.partner;
		var go = new GameObject("LoginButtons");
		go.SetActive(false);
		LoginButtons buttons = go.AddComponent<LoginButtons>();
		buttons.CurrentAuthLong = Child<UILabel>(go, "Current");
		go.SetActive(true);
		try
		{
			foreach (PartnerKind partner in Enum.GetValues(typeof(PartnerKind)))
			{
				The.config.partner = partner;
				buttons.SyncLoginButtons();
				// No partner may show its raw enum type name in the label.
				Assert.DoesNotContain("PartnerKind", buttons.CurrentAuthLong.text);
				if (partner == PartnerKind.Kakao || partner == PartnerKind.Amazon || partner == PartnerKind.Xiaomi)
					Assert.Equal("Signed in with " + partner, buttons.CurrentAuthLong.text);
			}
		}
		finally
		{
			The.config.partner = build;
		}
	}

	[Fact]
	public void LoginPanelFollowsTheLoginState()
	{
		StartMenu();
		LoginButtons buttons = Buttons;
		Assert.True(buttons.loginButtonPanel.activeSelf);
		Assert.False(buttons.logoutButtonPanel.activeSelf);
		Assert.All(buttons.partnerButtons, b => Assert.True(b.gameObject.activeSelf));
		Assert.False(buttons.logoutButton.gameObject.activeSelf);

		SignInWithKakao();

		Assert.False(buttons.loginButtonPanel.activeSelf);
		Assert.True(buttons.logoutButtonPanel.activeSelf);
		Assert.All(buttons.partnerButtons, b => Assert.False(b.gameObject.activeSelf));
		Assert.True(buttons.logoutButton.gameObject.activeSelf);
		Assert.True(buttons.unregisterButton.gameObject.activeSelf);
	}
}

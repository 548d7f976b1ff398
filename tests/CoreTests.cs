/*
 * Checks core services against the shared engine that EngineTest resets. Integration.Init must
 * pick the payment service for the configured partner and sign in. The Unix-time and non-ASCII
 * escaping helpers, the pint save form, Prefs after EngineHost.Reset, per-player PrefsInt and
 * PrefsString, and the storage-permission popup on the loader are checked too. The partner is put
 * back in Dispose, and PintHelper.CheckSave and the permission variable are put back in finally
 * blocks, so later tests start from the configured values.
 */
using System;
using GameServer;
using UnityEngine;
using Xunit;

public class CoreTests : EngineTest
{
	public override void Dispose()
	{
		// The theories set the partner per case, so restoring it from The.config.partner before
		// the engine reset keeps a later test from inheriting, for example, PartnerKind.Cheats.
		The.partnerSetup.partner = The.config.partner;
		base.Dispose();
	}

	[Theory]
	[InlineData(PartnerKind.PlaystoreAndroid, "AndroidPlayStore")]
	[InlineData(PartnerKind.Nopay, "NopayPaymentService")]
	[InlineData(PartnerKind.Cheats, "CheatsPaymentService")]
	public void IntegrationInitCreatesThePartnersPaymentServiceAndSignsIn(PartnerKind partner, string service)
	{
		// Each theory case gets its own GameServerStandIn, and The.config.serverUrl points the
		// sign-in at it.
		using (var server = new GameServerStandIn())
		{
			The.config.serverUrl = server.BaseUrl;
			The.partnerSetup.partner = partner;
			// The progress is cleared first, so the later NotNull can only be satisfied by the
			// sign-in.
			The.progress = null;
			int systemInit = 0;
			bool progressReady = false;
			IntegrationCallbacks.OnPaymentSystemInit = () => systemInit++;
			IntegrationCallbacks.OnProgressReady = () => progressReady = true;

			Integration.Init();

			Assert.Equal(service, The.paymentService.GetType().Name);
			// The callback is counted with no frames run after Init, so the init notice must fire
			// once, during Init itself.
			Assert.Equal(1, systemInit);
			// Sign-in completes over HTTP across frames, so it is polled with RunFramesUntil,
			// which gives up after its 10-second default.
			Assert.True(RunFramesUntil(() => progressReady), "sign-in never made the progress ready");
			Assert.NotNull(The.progress);
		}
	}

	[Fact]
	public void IntegrationInitWithoutAServiceForThePartnerStartsNoSignIn()
	{
		// With PartnerKind.Facebook and no prior service, Init is expected to create no payment
		// service and so never raise the init callback.
		The.partnerSetup.partner = PartnerKind.Facebook;
		The.paymentService = null;
		int systemInit = 0;
		IntegrationCallbacks.OnPaymentSystemInit = () => systemInit++;

		Integration.Init();

		Assert.Null(The.paymentService);
		Assert.Equal(0, systemInit);
	}

	[Fact]
	public void UnixTimeIsCountedFromTheEpochInUtc()
	{
		var known = new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		// 1577836800000 ms is the distance of the known UTC instant from the Unix epoch, and
		// FromUnixTime must map it back to an equal DateTime.
		Assert.Equal(1577836800000L, Notifications.TimeMillis(known));
		Assert.Equal(known, 1577836800000L.FromUnixTime());

		long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		// The window is ±1000 ms, or ±1 in whole seconds, because the helpers read the clock a
		// moment after now is taken.
		Assert.InRange(Utils.UnixTimeMillis(), now - 1000, now + 1000);
		Assert.InRange(Utils.GetUnixTime(), now / 1000 - 1, now / 1000 + 1);
	}

	[Fact]
	public void NonAsciiCharactersAreEscapedAndDecodedBack()
	{
		Assert.Equal("Pl\\u00e4yer \\u65e5", Utils.EncodeNonAsciiCharacters("Pläyer 日"));
		Assert.Equal("Pläyer 日", Utils.DecodeEncodedNonAsciiCharacters("Pl\\u00E4yer \\u65e5"));
		// The round trip includes an emoji made of a UTF-16 surrogate pair, a quote and a
		// backslash, and the encoded form may hold only chars up to 127.
		string text = "Žluťoučký kůň 😀 \"a\\b\"";
		string encoded = Utils.EncodeNonAsciiCharacters(text);
		Assert.DoesNotContain(encoded, c => c > 127);
		Assert.Equal(text, Utils.DecodeEncodedNonAsciiCharacters(encoded));
	}

	[Fact]
	public void ProtectedNumberIsReadBackFromItsSaveForm()
	{
		var progress = new CampaignProgress();
		progress.maxUnlockedLevelIndex = 37;
		CampaignProgress read = CampaignProgress.Deserialize(progress.Serialize());
		Assert.Equal(37, (int)read.maxUnlockedLevelIndex);
		// A negative value must survive EncryptForSave and Parse, and Parse(null) must read as 0.
		Assert.Equal(-5, (int)pint.Parse(((pint)(-5)).EncryptForSave()));
		Assert.Equal(0, (int)pint.Parse(null));

		// With CheckSave off, an unparsable field reads as 0. With it on, Deserialize must throw a
		// FormatException whose message names the field.
		PintHelper.CheckSave = false;
		Assert.Equal(0, (int)CampaignProgress.Deserialize("{\"maxUnlockedLevelIndex\":\"x\"}").maxUnlockedLevelIndex);
		PintHelper.CheckSave = true;
		try
		{
			var e = Assert.Throws<FormatException>(() => CampaignProgress.Deserialize("{\"maxUnlockedLevelIndex\":\"x\"}"));
			Assert.Contains("maxUnlockedLevelIndex", e.Message);
		}
		finally
		{
			// CheckSave is set back to false and ClearPath is called even when the assertion
			// fails, so neither leaks into later tests.
			PintHelper.CheckSave = false;
			PintHelper.ClearPath();
		}
	}

	[Fact]
	public void PrefsAreReadBackAfterARestart()
	{
		// Each value type is written, one key is set and then deleted, and Save runs before the
		// reset. The deleted key must then fall back to the default 7 passed to GetInt.
		Prefs.SetInt(PrefsKind.rated, 3);
		Prefs.SetString(PrefsKind.Language, "Čeština");
		Prefs.SetFloat(PrefsKind.nextad, 2.5f);
		Prefs.SetInt(PrefsKind.noads, 1);
		Prefs.DeleteKey(PrefsKind.noads);
		Prefs.Save();
		EngineHost.Reset();

		Assert.Equal(3, Prefs.GetInt(PrefsKind.rated));
		Assert.Equal("Čeština", Prefs.GetString(PrefsKind.Language));
		Assert.Equal(2.5f, Prefs.GetFloat(PrefsKind.nextad));
		Assert.Equal(7, Prefs.GetInt(PrefsKind.noads, 7));
	}

	[Fact]
	public void PrefsIntAndPrefsStringKeepTheirValueForTheirPlayer()
	{
		// A NopayPaymentService is present both when the values are written and when they are read
		// after the reset. Without a service, the race key reads the default 0, so these values
		// depend on the service's player.
		The.paymentService = new GameObject("service").AddComponent<NopayPaymentService>();
		new PrefsInt("race", 0).SetValue(2);
		new PrefsString("name", "").SetValue("Ann");
		EngineHost.Reset();

		The.paymentService = new GameObject("service").AddComponent<NopayPaymentService>();
		Assert.Equal(2, (int)new PrefsInt("race", 0));
		Assert.Equal("Ann", (string)new PrefsString("name", ""));
		The.paymentService = null;
		Assert.Equal(0, (int)new PrefsInt("race", 0));
	}

	// A device that denies the storage permission gets the explanation popup once; its
	// proceed button asks the device, and the denial also lets the load go on to the menu.
	[Fact]
	public void DeniedPermissionShowsTheExplanationPopupWhoseProceedLetsTheLoadFinish()
	{
		// Reflection clears LoaderLogic's private static permissionCheckPassed, which would
		// otherwise keep an earlier test's result, and the environment variable makes the device
		// deny the permission.
		typeof(LoaderLogic).GetField("permissionCheckPassed", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
		Environment.SetEnvironmentVariable("UNITY_PERMISSION_DENIED", "1");
		try
		{
			PopupManager manager = new GameObject("Popups").AddComponent<PopupManager>();
			GameObject prefab = EngineHost.NewPrefab("ZenmerexPopupPermissionRequest");
			prefab.AddComponent<CanvasGroup>();
			ZenmerexPopupPermissionRequest request = prefab.AddComponent<ZenmerexPopupPermissionRequest>();
			request.ProceedButton = Child<UnityEngine.UI.Button>(prefab, "Proceed");
			manager.popups.Add(request);
			manager.ManualAwake();
			Program.StartScene0();

			ZenmerexPopupPermissionRequest popup = Shown<ZenmerexPopupPermissionRequest>();
			// After 120 frames the active scene is still index 0 and the dialog-shown pref is 1.
			// After the proceed click, scene 1 must become active within 300 frames.
			EngineHost.RunFrames(120);
			Assert.Equal(0, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
			Assert.Equal(1, PlayerPrefs.GetInt("permissionStorageDialogShown"));
			popup.ProceedButton.onClick.Invoke();
			Assert.True(EngineHost.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 1, 300), "menu scene never activated");
		}
		finally
		{
			Environment.SetEnvironmentVariable("UNITY_PERMISSION_DENIED", null);
		}
	}
}

using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PopupTests : EngineTest
{
	public override void Dispose()
	{
		// The gallery switches these on for the whole run.
		GlobalSetup.cheats = GlobalSetup.fakePurchases = The.setup.fakeFriendsForced = false;
		base.Dispose();
	}

	// The popup's prefab as the scene's PopupManager holds it: a UIPanel on the root and the
	// widgets its fields bind.
	static T Prefab<T>(PopupManager manager) where T : IngamePopupGeneral
	{
		GameObject go = EngineHost.NewPrefab(typeof(T).Name);
		go.AddComponent<UIPanel>();
		T popup = go.AddComponent<T>();
		manager.popups.Add(popup);
		manager.ManualAwake();
		return popup;
	}

	static PopupManager NewManager()
	{
		return new GameObject("PopupManager").AddComponent<PopupManager>();
	}

	static void BindConfirm(ConfirmPopup p)
	{
		p.text = Child<UILabel>(p.gameObject, "Text");
		p.okButton = Child<UIButton>(p.gameObject, "Ok");
		p.okLabel = Child<UILabel>(p.okButton.gameObject, "Label");
		p.cancelButton = Child<UIButton>(p.gameObject, "Cancel");
		p.cancelLabel = Child<UILabel>(p.cancelButton.gameObject, "Label");
	}

	// A closed popup is hidden and, unless persistent, destroyed.
	static void AssertClosed(IngamePopupGeneral popup)
	{
		Assert.True(EngineHost.RunUntil(() => popup == null, 60), popup.name + " not closed");
		Assert.Equal(0, IngamePopupGeneral.GetVisiblePopupCount());
	}

	[Fact]
	public void SmallItemPopupShowsIconAndTextAndRunsOnCloseWhenClosed()
	{
		SmallItemPopup prefab = Prefab<SmallItemPopup>(NewManager());
		BindConfirm(prefab);
		prefab.icon = Child<UISprite>(prefab.gameObject, "Icon");
		prefab.header = Child<UILabel>(prefab.gameObject, "Header");
		int closed = 0;

		SmallItemPopup.ShowPopup(Icons.Warning, "You have to accept rules first!", () => closed++);

		SmallItemPopup popup = Shown<SmallItemPopup>();
		Assert.Equal("icon-warning", popup.icon.spriteName);
		Assert.Equal("You have to accept rules first!", popup.text.text);
		Assert.False(popup.cancelButton.gameObject.activeSelf);
		Click(popup.okButton);
		AssertClosed(popup);
		Assert.Equal(1, closed);
	}

	[Fact]
	public void ConfirmPopupOkRunsOnOkAndCancelRunsOnCancel()
	{
		ConfirmPopup prefab = Prefab<ConfirmPopup>(NewManager());
		BindConfirm(prefab);
		int ok = 0, cancel = 0;

		ConfirmPopup.ShowPopup("Exit to menu?", "Exit", () => ok++, () => cancel++);
		ConfirmPopup popup = Shown<ConfirmPopup>();
		Assert.Equal("Exit to menu?", popup.text.text);
		Assert.Equal("Exit", popup.okLabel.text);
		Assert.True(popup.cancelButton.gameObject.activeSelf);
		Click(popup.okButton);
		AssertClosed(popup);
		Assert.Equal(1, ok);
		Assert.Equal(0, cancel);

		ConfirmPopup.ShowPopup("Exit to menu?", "Exit", () => ok++, () => cancel++);
		popup = Shown<ConfirmPopup>();
		Click(popup.cancelButton);
		AssertClosed(popup);
		Assert.Equal(1, ok);
		Assert.Equal(1, cancel);
	}

	[Fact]
	public void LevelButtonOpensTheStartPopupWhosePlaySpendsALifeAndLoadsTheLevel()
	{
		EngineHost.RegisterScene((int)Scenes.Game, "Game", () => { });
		// A load cut off by an earlier test's engine reset leaves ScenesLogic's static flag set.
		typeof(ScenesLogic).GetField("loading", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
		AllLevels.InitializeLevels();
		The.progress = The.setup.CreateDefaultSave();
		The.paymentService = new GameObject("Integration").AddComponent<NopayPaymentService>();
		Wealth.Init();
		Wealth.Set(WealthType.LIVES, 5);
		GameObject root = GuiBase.GetPopupParent();
		DifficultySelectorPopup prefab = Prefab<DifficultySelectorPopup>(root.AddComponent<PopupManager>());
		prefab.levelLabel = Child<UILabel>(prefab.gameObject, "Level");
		prefab.playButton = Child<UIButton>(prefab.gameObject, "Play");
		prefab.CloseCross = Child<UIButton>(prefab.gameObject, "Close");
		// The world map's level buttons, as its panel holds them.
		WorldMapSimpleScript map = Child<WorldMapSimpleScript>(root, "WorldMap");
		var buttons = new LevelButtonNewNGUI[2];
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i] = Child<LevelButtonNewNGUI>(map.gameObject, "Level" + (i + 1));
			buttons[i].icon = Child<UISprite>(buttons[i].gameObject, "Icon");
			buttons[i].levelLabel = Child<UILabel>(buttons[i].gameObject, "Label");
			buttons[i].stars = Child<UISprite>(buttons[i].gameObject, "Stars");
		}
		map.Init();
		map.SetCampaign(Campaign.FirstCampaign);

		UICamera.Notify(buttons[1].gameObject, "OnClick", null);
		EngineHost.RunFrames(30);
		Assert.Null(UnityEngine.Object.FindObjectOfType<DifficultySelectorPopup>());

		UICamera.Notify(buttons[0].gameObject, "OnClick", null);
		DifficultySelectorPopup popup = Shown<DifficultySelectorPopup>();
		Assert.Equal("Level 1", popup.levelLabel.text);
		Click(popup.CloseCross);
		AssertClosed(popup);
		Assert.Equal(5, Wealth.Get(WealthType.LIVES));

		UICamera.Notify(buttons[0].gameObject, "OnClick", null);
		Click(Shown<DifficultySelectorPopup>().playButton);
		Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().buildIndex == (int)Scenes.Game, 300), "level not loaded");
		Assert.Equal(4, Wealth.Get(WealthType.LIVES));
		Assert.Equal(1, The.nextLevel.levelParameters.index);
	}

	// J52: the gallery scene holds one popup manager with the popups' prefabs and a template
	// button; each popup type gets a button that is enabled only where the manager has the popup.
	// The gallery loads no levels, and its bonuses are random rewards of an artifact it names.
	[Fact]
	public void PopupGalleryOpensThePopupOfAButton()
	{
		using (var server = new GameServer.GameServerStandIn())
		{
			The.config.serverUrl = server.BaseUrl;
			The.partnerSetup.partner = PartnerKind.PlaystoreAndroid;
			// A fresh process has no level configs (an earlier test's went with its engine).
			The.campaigns.Clear();
			GameObject root = GuiBase.GetPopupParent();
			PopupManager manager = Child<PopupManager>(root, "Popups");
			BindConfirm(Prefab<ConfirmPopup>(manager));
			BonusPopupArtifact artifact = Prefab<BonusPopupArtifact>(manager);
			BindConfirm(artifact);
			artifact.icon = Child<UISprite>(artifact.gameObject, "Icon");
			CampaignUnlockPopup campaign = Prefab<CampaignUnlockPopup>(manager);
			campaign.requirementsButton = Child<LevelRequirementsButton>(campaign.gameObject, "Requirements");
			GameObject gallery = new GameObject("PopupsTest");
			gallery.transform.parent = root.transform;
			gallery.SetActive(false);
			PopupsTest test = gallery.AddComponent<PopupsTest>();
			test.right = new GameObject("Right");
			test.right.transform.parent = root.transform;
			test.button = Child<UIButton>(gallery, "Button");
			Child<UILabel>(test.button.gameObject, "Label");
			Child<UILabel>(test.button.gameObject, "Version");
			new GameObject("NoAutoFocus").transform.parent = test.button.transform;
			test.popupManagers = new System.Collections.Generic.List<PopupManager> { manager };
			gallery.SetActive(true);

			var buttons = new System.Collections.Generic.Dictionary<string, UIButton>();
			foreach (UIButton b in gallery.GetComponentsInChildren<UIButton>())
				buttons[b.GetComponentInChildren<UILabel>().text] = b;
			Assert.True(buttons["ConfirmPopup"].isEnabled);
			Assert.False(buttons["WinLevelPopup"].isEnabled);
			Click(buttons["ConfirmPopup"]);
			ConfirmPopup popup = Shown<ConfirmPopup>();
			Assert.Equal("Header", popup.text.text);
			Assert.Equal("Button 1", popup.okLabel.text);
			Click(popup.okButton);
			AssertClosed(popup);

			Click(buttons["CampaignUnlockPopup"]);
			CampaignUnlockPopup unlock = Shown<CampaignUnlockPopup>();
			Assert.Equal(The.levelAbstract.levelParameters.campaign, unlock.requirementsButton.currentLevelConfig.levelParameters.campaign);
			unlock.Close();
			AssertClosed(unlock);

			// Until the random bonus has been the named artifact and a booster of that name.
			var icons = new System.Collections.Generic.HashSet<string>();
			for (int i = 0; i < 200 && !(icons.Contains("HydraulicServoAmplifier") && icons.Contains("BoosterHydraulicServoAmplifier")); i++)
			{
				Click(buttons["BonusPopupArtifact"]);
				BonusPopupArtifact bonus = Shown<BonusPopupArtifact>();
				icons.Add(bonus.icon.spriteName);
				Click(bonus.okButton);
				AssertClosed(bonus);
			}
			Assert.Subset(icons, new System.Collections.Generic.HashSet<string> { "HydraulicServoAmplifier", "BoosterHydraulicServoAmplifier" });
		}
	}

	// J25/J26: the store's money price, as the no-ads popup's buy button shows it.
	[Fact]
	public void StorePriceReadsAsMoney()
	{
		The.paymentService = new GameObject("Integration").AddComponent<AndroidPlayStore>();
		GameObject go = new GameObject("BuyNoAds");
		go.SetActive(false);
		BuyNoAdsButton buy = go.AddComponent<BuyNoAdsButton>();
		buy.NoAdsButton = Child<UIButton>(go, "Buy");
		buy.NoAdsPrice = Child<UILabel>(go, "Price");
		go.SetActive(true);

		Assert.Equal("2.99", buy.NoAdsPrice.text);
	}
}

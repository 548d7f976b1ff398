using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PopupTests : EngineTest
{
	public override void Dispose()
	{
		// The gallery switches these on for the whole run, and picks the developer's partner.
		GlobalSetup.cheats = GlobalSetup.fakePurchases = The.setup.fakeFriendsForced = false;
		The.partnerSetup.partner = The.config.partner;
		base.Dispose();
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

	// The popup that paused the game closes first; the pause ends with the last one.
	[Fact]
	public void PauseEndsWithTheLastPopupWhicheverClosesFirst()
	{
		GlobalLogic.ResetPause();
		PopupManager manager = NewManager();
		BindConfirm(Prefab<ConfirmPopup>(manager));
		SmallItemPopup prefab = Prefab<SmallItemPopup>(manager);
		BindConfirm(prefab);
		prefab.icon = Child<UISprite>(prefab.gameObject, "Icon");
		prefab.header = Child<UILabel>(prefab.gameObject, "Header");
		ConfirmPopup.ShowPopup("Exit to menu?", "Exit", () => { }, () => { });
		ConfirmPopup first = Shown<ConfirmPopup>();
		SmallItemPopup.ShowPopup(Icons.Warning, "You have to accept rules first!", () => { });
		SmallItemPopup second = Shown<SmallItemPopup>();

		Click(first.okButton);
		Assert.True(EngineHost.RunUntil(() => first == null, 60), "the first popup did not close");
		Assert.True(GlobalLogic.IsPaused());
		Click(second.okButton);
		AssertClosed(second);

		Assert.False(GlobalLogic.IsPaused());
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

	// A prefab's serialized fields as the scene binds them: each object or widget field holds a
	// child with that component, a list one such child; the game's own widgets have theirs bound.
	static void Bind(Component c, int depth = 0)
	{
		for (System.Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
			{
				System.Type type = f.FieldType, item = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : type;
				if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(System.NonSerializedAttribute)) || item.IsAbstract || !(item == typeof(GameObject) || typeof(Component).IsAssignableFrom(item))
					|| f.GetValue(c) is UnityEngine.Object || f.GetValue(c) is System.Collections.ICollection n && n.Count > 0)
					continue;
				GameObject go = new GameObject(f.Name);
				go.transform.SetParent(c.transform, false);
				object value = item == typeof(GameObject) ? (object)go : go.AddComponent(item);
				// A shop's button prefab is clicked through its own UIButton; a side panel's sprite is
				// anchored to the popup.
				if (value is BuyScreenButton)
					go.AddComponent<UIButton>();
				if (value is Component v && item.Assembly == typeof(PopupsTest).Assembly && depth < 3)
					Bind(v, depth + 1);
				if (value is SidePanel side)
					side.panelSprite.SetAnchor(c.gameObject);
				if (type.IsArray || type != item)
				{
					var list = (System.Collections.IList)System.Activator.CreateInstance(type.IsArray ? typeof(List<>).MakeGenericType(item) : type);
					list.Add(value);
					value = type.IsArray ? list.GetType().GetMethod("ToArray").Invoke(list, null) : list;
				}
				f.SetValue(c, value);
			}
	}

	// The gallery scene holds popup managers with the popups' prefabs and a template button;
	// each popup type gets a button that is enabled only where the current manager has the popup,
	// and opens that popup (the bonus-passed button opens the win popup). Its bonuses are random
	// rewards of an artifact it names; its random gifts come from its made-up friends.
	[Fact]
	public void PopupGalleryOpensThePopupOfEachButton()
	{
		using (var server = new GameServer.GameServerStandIn())
		{
			The.config.serverUrl = server.BaseUrl;
			// The developer's partner, which hands the gallery's made-up friends to the server; the
			// server knows them as players.
			The.partnerSetup.partner = PartnerKind.Cheats;
			for (int i = 0; i < 7; i++)
				server.accounts["DUA:uid" + i] = new GameServer.GameServerStandIn.Account { partner = "DUA", uid = "uid" + i, name = "uid" + i };
			GameObject root = GuiBase.GetPopupParent();
			PopupManager manager = Child<PopupManager>(root, "Popups");
			foreach (System.Type type in new[] { typeof(ConfirmPopup), typeof(BonusPopupArtifact), typeof(CampaignUnlockPopup) })
				Bind(Prefab(manager, type));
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
			test.popupManagers = new List<PopupManager> { manager };
			// The win popup reads the campaigns' levels.
			test.loadLevels = true;
			gallery.SetActive(true);

			var buttons = new Dictionary<string, UIButton>();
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
			var icons = new HashSet<string>();
			for (int i = 0; i < 200 && !(icons.Contains("HydraulicServoAmplifier") && icons.Contains("BoosterHydraulicServoAmplifier")); i++)
			{
				Click(buttons["BonusPopupArtifact"]);
				BonusPopupArtifact bonus = Shown<BonusPopupArtifact>();
				icons.Add(bonus.icon.spriteName);
				Click(bonus.okButton);
				AssertClosed(bonus);
			}
			Assert.Subset(icons, new HashSet<string> { "HydraulicServoAmplifier", "BoosterHydraulicServoAmplifier" });

			// The manager switch refreshes the buttons: with every popup held, each opens its own.
			foreach (string name in buttons.Keys)
			{
				System.Type type = typeof(PopupsTest).Assembly.GetType(name);
				if (type != null && !PopupManager.PopupExists(type))
					Bind(Prefab(manager, type));
			}
			Click(test.right.GetComponentInChildren<UIButton>());
			Assert.True(RunFramesUntil(() => Friends.GetFriendsCount() == 7), "no friends");
			var errors = new List<string>();
			var failed = new List<string>();
			Application.LogCallback onLog = (text, trace, kind) => { if ((kind == LogType.Error || kind == LogType.Exception) && text != "scale") errors.Add(text); };
			Application.logMessageReceived += onLog;
			foreach (KeyValuePair<string, UIButton> b in buttons)
			{
				if (b.Key == "buttonCustom")
					continue;
				errors.Clear();
				Click(b.Value);
				// The win popup comes after the pre-win splash, which closes itself.
				System.Type type = b.Key == "PopupBonusPassed" ? typeof(WinLevelPopup) : typeof(PopupsTest).Assembly.GetType(b.Key);
				IngamePopupGeneral opened = null;
				EngineHost.RunUntil(() => (opened = IngamePopupGeneral.popups.Find(p => p != null && p.GetType() == type && p.IsActive())) != null, 150);
				// Shown is still up after its opening frames.
				EngineHost.RunFrames(30);
				bool shown = opened != null && opened.IsActive();
				if (shown)
					opened.Close();
				if (!b.Value.isEnabled || !shown || !EngineHost.RunUntil(() => opened == null || !opened.IsActive(), 60) || errors.Count > 0)
					failed.Add(b.Key + (shown ? "" : " not shown") + ": " + string.Join("; ", errors));
				// What its closing opens in turn (the win popup's world map) is closed as well.
				for (int quiet = 0; quiet < 90; quiet++, EngineHost.Frame())
					foreach (IngamePopupGeneral p in IngamePopupGeneral.popups.ToArray())
						if (p != null && p.IsActive())
						{
							p.Close();
							quiet = 0;
						}
			}
			Application.logMessageReceived -= onLog;
			Assert.True(failed.Count == 0, string.Join("\n", failed));
		}
	}

	// The store's money price, as the no-ads popup's buy button shows it.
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

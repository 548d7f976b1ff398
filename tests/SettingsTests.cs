/*
 * Drives the settings screens as a player would. Each component's GameObject is built inactive and
 * its fields filled in, and only then is it activated. The test then clicks, sets bar values or
 * runs frames, and checks the shared static state (sound, quality, language, wealth, payment
 * service) and the visible labels. Popups are registered through Prefab on a new PopupManager and
 * fetched with Shown after the click that opens them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Settings, sound, language, quality and quitting, through the project's own components as a
// scene holds them. They also show the NGUI stand-in at work: clicks sent by UICamera.Notify reach
// the handlers that Awake wired, tweens finish and call back, toggles and bars fire onChange, and
// labels follow the language.
public class SettingsTests : EngineTest
{
	/// <summary>
	/// Returns an inactive object so that children and fields can be attached before activation
	/// runs the components' setup on them.
	/// </summary>
	static GameObject Inactive(string name)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	static ConfigPanel NewConfigPanel(GameObject root)
	{
		// Both button lists start as empty lists rather than null, and each test adds only the
		// buttons it uses.
		ConfigPanel panel = root.AddComponent<ConfigPanel>();
		panel.firstButtonList = new List<Transform>();
		panel.secondButtonList = new List<Transform>();
		return panel;
	}

	static TextLabel LocalizedLabel(string key)
	{
		var go = new GameObject("Title");
		// Only TextLabelLocalize is added, yet a TextLabel is read back, so adding it must also
		// give the object its TextLabel. The key picks which localized text the label shows.
		go.AddComponent<TextLabelLocalize>().key = key;
		return go.GetComponent<TextLabel>();
	}

	[Fact]
	public void SoundSliderSetsOnlySoundVolumeAndEachSliderShowsItsOwnAfterReopen()
	{
		// The sliders sit under an inactive panel and get their UIProgressBar before activation,
		// so each finds its bar when the panel turns on.
		GameObject panel = Inactive("Volumes");
		var sliders = new AbstractVolumeSlider[]
		{
			Child<MusicVolumeSlider>(panel, "Music"), Child<GenericVolumeSlider>(panel, "Sound"), Child<VoicesVolumeSlider>(panel, "Voices")
		};
		foreach (AbstractVolumeSlider s in sliders) s.gameObject.AddComponent<UIProgressBar>();
		panel.SetActive(true);

		sliders[0].GetSlider().value = 0.8f;
		sliders[1].GetSlider().value = 0.3f;
		sliders[2].GetSlider().value = 0.5f;

		// Sound got 0.3 and music 0.8. The voices slider's 0.5, set afterwards, leaves the sound
		// volume at 0.3.
		Assert.Equal(0.3f, SoundUtils.GetSoundsVolume());
		Assert.Equal(0.8f, SoundUtils.GetMusicVolume());
		Assert.Equal(0.3f, sliders[1].GetSlider().value);
		// Turning the panel off and on makes each slider load its value again, and each must show
		// its own 0.8, 0.3 or 0.5 rather than another slider's.
		panel.SetActive(false);
		panel.SetActive(true);
		Assert.Equal(new[] { 0.8f, 0.3f, 0.5f }, Array.ConvertAll(sliders, s => s.GetSlider().value));
		Assert.Equal(0.3f, SoundUtils.GetSoundsVolume());
	}

	[Fact]
	public void MuteShowsZeroAndUnmuteBringsBackTheVolumeThePlayerSet()
	{
		GameObject panel = Inactive("Volumes");
		// Each slider's object also gets a UIButton, which is clicked through GetToggleButton as
		// the mute switch.
		var sliders = new AbstractVolumeSlider[] { Child<MusicVolumeSlider>(panel, "Music"), Child<GenericVolumeSlider>(panel, "Sound") };
		foreach (AbstractVolumeSlider s in sliders)
		{
			s.gameObject.AddComponent<UIProgressBar>();
			s.gameObject.AddComponent<UIButton>();
		}
		panel.SetActive(true);
		sliders[0].GetSlider().value = 0.6f;
		sliders[1].GetSlider().value = 0.3f;

		// The first click mutes: both flags go on, music volume reads 0 and both bars drop to 0.
		foreach (AbstractVolumeSlider s in sliders) Click(s.GetToggleButton());
		Assert.True(SoundUtils.IsMusicMuted() && SoundUtils.IsSoundMuted());
		Assert.Equal(0f, SoundUtils.GetMusicVolume());
		Assert.Equal(new[] { 0f, 0f }, Array.ConvertAll(sliders, s => s.GetSlider().value));

		// The second click unmutes and brings back 0.6 and 0.3, so the volumes were kept while the
		// bars showed zero.
		foreach (AbstractVolumeSlider s in sliders) Click(s.GetToggleButton());
		Assert.Equal(0.6f, SoundUtils.GetMusicVolume());
		Assert.Equal(0.3f, SoundUtils.GetSoundsVolume());
		Assert.Equal(new[] { 0.6f, 0.3f }, Array.ConvertAll(sliders, s => s.GetSlider().value));
	}

	// The keys that booster, reward and star texts build from enum names.
	[Fact]
	public void EveryBoosterRewardAndStarTextIsInTheTable()
	{
		// The star keys are fixed names. Each spell other than None adds four keys: a spell X
		// needs XNom, XGen, XPlu and XDescr.
		var keys = new List<string> { "FirstStar", "SecondStar", "ThirdStar" };
		foreach (SpellKind spell in Enum.GetValues(typeof(SpellKind)))
			if (spell != SpellKind.None)
				keys.AddRange(new[] { spell + "Nom", spell + "Gen", spell + "Plu", spell + "Descr" });
		foreach (RewardType reward in Enum.GetValues(typeof(RewardType)))
			keys.Add(reward.ToString());
		foreach (ArtifactKind artifact in Enum.GetValues(typeof(ArtifactKind)))
			if (artifact != ArtifactKind.None)
				keys.Add(artifact.ToString());
		// Gathers every missing key instead of stopping at the first, so a failure lists all of
		// them.
		Assert.Empty(keys.FindAll(key => !Localization.Exists(key)));
	}

	[Fact]
	public void PickedLanguageRelabelsAndBeatsTheSystemLanguageAfterRestart()
	{
		// The old value is saved and put back in finally, even when an assertion fails. Setting
		// German makes the label start in German, as the first check shows.
		string system = Environment.GetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE");
		Environment.SetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE", "German");
		try
		{
			// The picker is given a grid and a button prefab carrying a flag, a label and a
			// selected marker. The buttons later found under the popup carry language names such
			// as Russian.
			LanguagePickerPopup picker = Prefab<LanguagePickerPopup>(new GameObject("Popups").AddComponent<PopupManager>());
			picker.grid = Child<UIGrid>(picker.gameObject, "Grid");
			picker.buttonPrefab = Child<LanguageButton>(picker.grid.gameObject, "LanguageButton");
			picker.buttonPrefab.gameObject.AddComponent<UIButton>();
			picker.buttonPrefab.flag = Child<UISprite>(picker.buttonPrefab.gameObject, "Flag");
			picker.buttonPrefab.label = Child<UILabel>(picker.buttonPrefab.gameObject, "Label");
			picker.buttonPrefab.selectedObject = new GameObject("Selected");
			picker.buttonPrefab.selectedObject.transform.parent = picker.buttonPrefab.transform;
			GameObject root = Inactive("ConfigPanel");
			// Clicking this small language button's sprite icon opens the picker, and the icon's
			// sprite name follows the chosen language.
			CustomLanguageButton language = NewConfigPanel(root).smallLanguageButton = Child<CustomLanguageButton>(root, "Language");
			UISprite icon = language.icon = language.gameObject.AddComponent<UISprite>();
			root.SetActive(true);
			TextLabel label = LocalizedLabel("DailyBonusTitle");
			EngineHost.Frame();
			Assert.Equal("Tagesbonus", label.text);

			Click(icon);
			LanguagePickerPopup popup = Shown<LanguagePickerPopup>();
			// Picks the button by its label text. The existing label is relabelled at once, with
			// no frame in between.
			Click(Array.Find(popup.GetComponentsInChildren<LanguageButton>(), b => b.label.text == "Russian"));

			Assert.Equal("Ежедневный бонус", label.text);
			Assert.Equal("Russian", icon.spriteName);
			// Quit and Reset act as a restart. The new label must still come up Russian while the
			// system language is German, so the pick was stored.
			Application.Quit();
			EngineHost.Reset();
			label = LocalizedLabel("DailyBonusTitle");
			CustomLocalization.Check();
			EngineHost.Frame();
			Assert.Equal("Ежедневный бонус", label.text);
		}
		finally
		{
			Environment.SetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE", system);
		}
	}

	[Fact]
	public void ChosenQualityIsAppliedWhenTheSliderCloses()
	{
		// The level starts at Medium, which the label must show as soon as the panel is active.
		QualityDetection.SetQuality((int)Quality.Medium, true, false);
		GameObject world = Inactive("World");
		// The group gets one QualityLOD per level. After High is applied, the object listed under
		// High is off and the one under Medium is on.
		InversedQualityGroup group = world.AddComponent<InversedQualityGroup>();
		for (int i = 0; i < group.Qualities.Length; i++) group.Qualities[i] = new QualityLOD();
		GameObject mediumOnly = new GameObject("Medium"), highOnly = new GameObject("High");
		group.Qualities[(int)Quality.Medium].objects.Add(mediumOnly);
		group.Qualities[(int)Quality.High].objects.Add(highOnly);
		world.SetActive(true);
		GameObject panel = Inactive("Graphics");
		QualitySlider quality = panel.AddComponent<QualitySlider>();
		UIProgressBar bar = panel.AddComponent<UIProgressBar>();
		quality.AutoDetectCheckbox = Child<UIToggle>(panel, "AutoDetect");
		quality.QualityLabel = Child<UILabel>(panel, "Label");
		panel.SetActive(true);
		Assert.Equal("Medium", quality.QualityLabel.text);

		// Clicking the checkbox turns autodetect off before the bar is moved.
		Click(quality.AutoDetectCheckbox);
		Assert.False(QualityDetection.IsAutotuneQuality());
		// A bar value of 0.5 gives High. The label follows at once, while the level is checked
		// only after the panel is destroyed and a frame has run.
		bar.value = 0.5f;
		Assert.Equal("High", quality.QualityLabel.text);
		UnityEngine.Object.Destroy(panel);
		EngineHost.Frame();

		Assert.Equal((int)Quality.High, QualityDetection.GetLevel());
		Assert.False(highOnly.activeSelf);
		Assert.True(mediumOnly.activeSelf);
	}

	[Fact]
	public void OptionsPanelOpensSettingsTogglesFullscreenTakesScreenshotAndHidesAfterItsTween()
	{
		// The settings popup gets a version label, which must read the config version once
		// Settings opens it.
		SettingsPopup settings = Prefab<SettingsPopup>(new GameObject("Popups").AddComponent<PopupManager>());
		settings.currentVersion = Child<UILabel>(settings.gameObject, "Version");
		GameObject root = Inactive("ConfigPanel");
		ConfigPanel panel = NewConfigPanel(root);
		panel.optionsButton = Child<UIButton>(root, "Options");
		panel.optionsPanel = Child<UIPanel>(root, "OptionsPanel").gameObject;
		panel.fullscreenButton = Child<FullscreenButton>(panel.optionsPanel, "Fullscreen");
		UIToggle checkbox = panel.fullscreenButton.gameObject.AddComponent<UIToggle>();
		panel.screenshotButton = Child<ScreenShotButton>(panel.optionsPanel, "Screenshot");
		panel.configButton = Child<ConfigButton>(panel.optionsPanel, "Settings");
		// Only the three option buttons go into the second list, and the first list stays empty.
		foreach (Component c in new Component[] { panel.fullscreenButton, panel.screenshotButton, panel.configButton })
			panel.secondButtonList.Add(c.transform);
		root.SetActive(true);
		// Fullscreen is read first so the check holds whichever state it starts in.
		bool fullscreen = Screen.fullScreen;

		Click(panel.optionsButton);
		// Thirty frames let the show tween finish, bringing the options panel's alpha to 1.
		EngineHost.RunFrames(30);
		Assert.Equal(1f, panel.optionsPanel.GetComponent<UIPanel>().alpha);
		Click(panel.fullscreenButton);
		Assert.Equal(!fullscreen, Screen.fullScreen);
		Assert.Equal(!fullscreen, checkbox.value);
		Click(panel.configButton);
		Assert.Equal("Version " + The.config.Version, Shown<SettingsPopup>().currentVersion.text);

		// Clicking Options again hides the panel, but it stays active until its tween ends within
		// 10 frames.
		Click(panel.optionsButton);
		Assert.True(panel.optionsPanel.activeSelf);
		EngineHost.RunFrames(10);
		Assert.False(panel.optionsPanel.activeSelf);
		Click(panel.optionsButton);
		EngineHost.RunFrames(30);
		// Screenshot closes the options panel at once and writes exactly one Screenshot-*.png into
		// dataPath.
		Click(panel.screenshotButton);
		Assert.False(panel.optionsPanel.activeSelf);
		Assert.Single(System.IO.Directory.GetFiles(dataPath, "Screenshot-*.png"));
	}

	[Fact]
	public void ExitButtonAsksThenSchedulesTheLivesFullReminderAndQuits()
	{
		ZenmerexPopupGameExit exit = Prefab<ZenmerexPopupGameExit>(new GameObject("Popups").AddComponent<PopupManager>());
		exit.BannerImage = Child<UITexture>(exit.gameObject, "Banner");
		exit.LoadingPrefab = EngineHost.NewPrefab("Loading");
		exit.MoreGamesButton = Child<UIButton>(exit.gameObject, "MoreGames");
		exit.YesButton = Child<UIButton>(exit.gameObject, "Yes");
		exit.NoButton = Child<UIButton>(exit.gameObject, "No");
		// An AndroidPlayStore is set as the payment service and lives are set to 1 before
		// quitting.
		The.paymentService = new GameObject("Integration").AddComponent<AndroidPlayStore>();
		Wealth.Init();
		Wealth.Set(WealthType.LIVES, 1);
		var log = new List<string>();
		// Log messages are captured, and the handler is removed in finally so it does not outlive
		// the test.
		Application.LogCallback onLog = (text, stack, type) => log.Add(text);
		Application.logMessageReceived += onLog;
		try
		{
			Click(new GameObject("Exit").AddComponent<ExitButton>());
			ZenmerexPopupGameExit popup = Shown<ZenmerexPopupGameExit>();
			// Opening the exit popup alone must not quit.
			Assert.False(EngineHost.QuitRequested);
			Click(popup.YesButton);
		}
		finally
		{
			Application.logMessageReceived -= onLog;
		}

		Assert.True(EngineHost.QuitRequested);
		// The scheduled notification is checked through a logged line holding sendNotification(
		// and the localized LivesFull text.
		Assert.Contains(log, l => l.Contains("sendNotification(") && l.Contains(Localization.Get("LivesFull")));
	}

	[Fact]
	public void MenuStartsSigningInOnlyOnceTheUserAgreementIsAccepted()
	{
		UserAgreementPopup agreement = Prefab<UserAgreementPopup>(new GameObject("Popups").AddComponent<PopupManager>());
		agreement.toggle1 = Child<UIToggle>(agreement.gameObject, "Terms");
		agreement.toggle2 = Child<UIToggle>(agreement.gameObject, "Privacy");
		agreement.doneButton = Child<UIButton>(agreement.gameObject, "Done");
		agreement.readMore1Button = Child<UIButton>(agreement.gameObject, "ReadTerms");
		agreement.readMore2Button = Child<UIButton>(agreement.gameObject, "ReadPrivacy");
		// Clearing the payment service shows when sign-in starts: it stays null while the
		// agreement is open and is set once Done follows both toggles.
		The.paymentService = null;

		// Creating the menu is enough to open the agreement popup.
		new GameObject("Menu").AddComponent<MainMenuUi>();
		UserAgreementPopup popup = Shown<UserAgreementPopup>();
		Assert.Null(The.paymentService);
		Click(popup.toggle1);
		Click(popup.toggle2);
		Click(popup.doneButton);

		Assert.NotNull(The.paymentService);
		Assert.False(UserAgreementPopup.PopupExists());
	}

	[Fact]
	public void TechnicalHelpReportListsEachCampaignWithItsStars()
	{
		BigConfirmPopup report = Prefab<BigConfirmPopup>(new GameObject("Popups").AddComponent<PopupManager>());
		report.text = Child<UILabel>(report.gameObject, "Text");
		AllLevels.InitializeLevels();
		// Starts from a fresh default save, then completes levels 1 and 2 of the first campaign
		// with 2000 and 2300, which together give the 5 stars in the report.
		The.progress = The.setup.CreateDefaultSave();
		ProgressLogic.SetLevelCompletedRaw(Campaign.FirstCampaign, 1, 2000);
		ProgressLogic.SetLevelCompletedRaw(Campaign.FirstCampaign, 2, 2300);

		Click(new GameObject("Help").AddComponent<TechnicalHelpButton>());

		string text = Shown<BigConfirmPopup>().text.text;
		// Each campaign line ends in \r\n. The second campaign is locked with 0 stars, so the
		// total is 5.
		Assert.Contains("FirstCampaign=Unlocked,NotCompleted,Available,Stars=5\r\n", text);
		Assert.Contains("SecondCampaign=locked,NotCompleted,Available,Stars=0\r\n", text);
		Assert.Contains("Stars total: 5\r\n", text);
	}
}

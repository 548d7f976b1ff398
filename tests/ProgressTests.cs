/*
 * Exercises campaign progress end to end against a GameServerStandIn: the sign-in and merge of
 * local and server saves, reloads, account reset, legacy save migration, scene loading, world map
 * buttons and friend faces, level unlocking, campaign selection, level config round trips, server
 * level patches and community levels. xUnit builds a new instance per test, so each test starts
 * from the constructor's state: server URL aimed at this instance, campaign game kind, saves
 * marked not ready and levels initialized. Whether a load has ended is read from the server's
 * request log, since each load ends with a "friends/info" request that StartAndSignIn and Reload
 * wait for. Scene pieces are built by hand (BuildWorldMap, AddUnlockPopup, CampaignButton), and
 * taps go through Press and Release, which step EngineHost frames.
 */
using System;
using System.Collections.Generic;
using GameServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ProgressTests : EngineTest
{
	/// <summary>
	/// One server per test, disposed in Dispose; every request the game sends is logged there and
	/// counted through Requests.
	/// </summary>
	readonly GameServerStandIn server = new GameServerStandIn();

	public ProgressTests()
	{
		The.config.serverUrl = server.BaseUrl;
		The.gameKind = GameKind.Campaign;
		// The flag is cleared so that SavesReady only turns true after this test's own load.
		Saves.isReady = false;
		// Levels must exist before any ProgressLogic.GetLevelConfig or unlock lookup below.
		AllLevels.InitializeLevels();
	}

	public override void Dispose()
	{
		server.Dispose();
		base.Dispose();
	}

	static bool SavesReady => Saves.isReady;
	static bool SignedIn => Auth.currentAuth != null;

	// The menu's start: sign-in, after which the local and server copies are compared (twice: on
	// the login token and again when the ad-id sign-in ends).
	void StartAndSignIn()
	{
		Program.BuildMenuScene();
		// A false result from RunFramesUntil fails the test with the message.
		Assert.True(RunFramesUntil(() => SavesReady && SignedIn && server.Requests("friends/info").Length >= 2), "progress never became ready");
	}

	[Fact]
	public void FreshInstallGetsDefaultSaveWithFirstLevelUnlocked()
	{
		StartAndSignIn();

		// A default save unlocks level 1 of FirstCampaign and nothing after it.
		Assert.True(ProgressLogic.IsLevelUnlocked(Campaign.FirstCampaign, 1));
		Assert.False(ProgressLogic.IsLevelUnlocked(Campaign.FirstCampaign, 2));
		Assert.Equal(UnlockState.Unlocked, ProgressLogic.GetLevelUnlockState(ProgressLogic.GetLevelConfig(Campaign.FirstCampaign, 1)));
	}

	[Fact]
	public void CompletedLevelStarsSurviveLocalSaveAndLoad()
	{
		StartAndSignIn();
		// A score of 2000 on level 1 gives 3 stars, as the assert after the reload shows.
		ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 1, 2000);
		Saves.SaveProgress();

		// The assertions now read progress rebuilt from the local save, not the object that was
		// just edited.
		Reload();

		Assert.Equal(3, ProgressLogic.GetStars(Campaign.FirstCampaign, 1));
		Assert.True(ProgressLogic.IsLevelUnlocked(Campaign.FirstCampaign, 2));
	}

	// Both ways round: the local copy further ahead is kept, a server copy further ahead replaces it
	// (its stars come through the server's Base64 copy).
	[Fact]
	public void BetterSaveWinsWhenLocalAndServerDiffer()
	{
		StartAndSignIn();
		ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 1, 1000);
		// The server copy holds only level 1, and it is the first save/save request.
		SaveToServer(1);
		ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 2, 1500);
		Saves.SaveProgress();

		// The local copy also has level 2 and is further ahead, so it must survive the comparison.
		Reload();
		Assert.True(ProgressLogic.IsLevelCompleted(Campaign.FirstCampaign, 2), "the better local copy was replaced");

		// The second server save carries both levels, so the server is now ahead of the default
		// local save written next.
		SaveToServer(2);
		The.progress = Progress.CreateDefaultSave();
		Saves.SaveProgress();
		Reload();
		// The 1500 on level 2 gives 1 star, which can only have come from the server's copy.
		Assert.Equal(1, ProgressLogic.GetStars(Campaign.FirstCampaign, 2));
	}

	[Fact]
	public void ResetGivesTheDefaultSaveLocallyAndOnTheServer()
	{
		StartAndSignIn();
		ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 1, 2000);
		SaveToServer(1);

		Saves.ResetAccount();
		// SaveToServer(1) made the first save/save, so a count of 2 shows the reset reached the
		// server.
		Assert.True(RunFramesUntil(() => server.Requests("save/save").Length == 2));
		// With the local copy gone, the reload can only take the server's reset copy.
		Saves.DeleteLocalProgress();
		Reload();

		Assert.False(ProgressLogic.IsLevelCompleted(Campaign.FirstCampaign, 1));
		Assert.True(ProgressLogic.IsLevelUnlocked(Campaign.FirstCampaign, 1));
	}

	/// <summary>
	/// saves is the expected running total of save/save requests in this test, not the number to
	/// send, which is why the calls pass 1 and then 2.
	/// </summary>
	void SaveToServer(int saves)
	{
		Saves.SaveProgressToServer();
		Assert.True(RunFramesUntil(() => server.Requests("save/save").Length == saves));
	}

	// A new load of the local and server copies; its end is the friend info asked for after it.
	void Reload()
	{
		// Earlier loads have already logged friends/info, so the count before this load is taken
		// and the wait is for it to grow.
		int loads = server.Requests("friends/info").Length;
		// Clearing progress forces the reinitialised load to rebuild it instead of keeping the
		// edited object.
		The.progress = null;
		OnlineSaves.Reinit();
		Assert.True(RunFramesUntil(() => server.Requests("friends/info").Length > loads));
	}

	// A save of the old format (no stars) in the legacy slot, and the server's record of that win.
	[Fact]
	public void LegacySaveIsMergedAndGetsItsStarsFromServer()
	{
		// The key the legacy-format save is read from; after the merge it must be gone.
		const string legacySlot = "Savecd9e459ea708a948d5c2f5a6ca8838cf_Data";
		The.progress = Progress.CreateDefaultSave();
		ProgressLogic.SetLevelCompletedRaw(Campaign.FirstCampaign, 1, 2000);
		PlayerPrefs.SetString(legacySlot, The.progress.Serialize());
		// Progress is cleared so that startup has to find the save in PlayerPrefs.
		The.progress = null;
		string adId = FCMBridge.GetGoogleAdId();
		// The account key is "googleadid:" plus the device's ad id, the partner and uid the ad-id
		// sign-in uses, so this device signs in to it and gets its win on level 1: score 2000, 3
		// stars.
		var account = server.accounts["googleadid:" + adId] = new GameServerStandIn.Account { partner = "googleadid", uid = adId };
		account.wins["FirstCampaign"] = new SortedDictionary<int, (int score, int stars)> { [1] = (2000, 3) };

		StartAndSignIn();

		Assert.False(PlayerPrefs.HasKey(legacySlot));
		LevelProgress level = The.progress.GetCampaignProgress(Campaign.FirstCampaign).levelProgress[1];
		Assert.Equal(2000, level.MaxScores);
		// The score is in place at once, but the stars arrive later from the server, so frames are
		// stepped until they appear.
		Assert.True(RunFramesUntil(() => level.stars == 3), "stars were not migrated");
	}

	[Fact]
	public void ScenesLogicReachesTheTargetSceneBehindThePreloadScreen()
	{
		// Build index 3 is bound to a factory that makes the scene's root object, whose presence
		// shows the scene loaded.
		EngineHost.RegisterScene(3, "WorldMap", () => new GameObject("WorldMapRoot"));
		GameObject preload = EngineHost.NewPrefab("PreloadScreen");
		preload.AddComponent<UIPanel>();
		var settings = new GameObject("GuiSettings");
		// The object stays inactive until preloadScreenPrefab is set, since Unity runs a
		// component's Awake only once its object is active.
		settings.SetActive(false);
		settings.AddComponent<GuiSettings>().preloadScreenPrefab = preload.AddComponent<SimplePreloadScreen>();
		settings.SetActive(true);

		The.scenesLogic.LoadWorldMapScene(Campaign.FirstCampaign);

		Assert.True(EngineHost.RunUntil(() => GameObject.Find("WorldMapRoot") != null, 300), "the world map never loaded");
		Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
		// Reaching the scene is not enough: the preload screen must also be removed.
		Assert.True(EngineHost.RunUntil(() => UnityEngine.Object.FindObjectOfType<PreloadScreen>() == null, 300), "the preload screen stayed up");
	}

	// A scene missing from the build refuses its load, and the next load still goes through.
	[Fact]
	public void ALoadOfAMissingSceneDoesNotBlockTheNext()
	{
		EngineHost.RegisterScene(3, "WorldMap", () => new GameObject("WorldMapRoot"));
		// No scene of this name is registered, so this load is refused; five frames let the
		// refusal play out.
		The.scenesLogic.LoadScene(p => { }, "NoSuchScene");
		EngineHost.RunFrames(5);

		// The same loader is asked again, by build index 3 with no name.
		The.scenesLogic.LoadScene(p => { }, null, 3);

		Assert.True(EngineHost.RunUntil(() => GameObject.Find("WorldMapRoot") != null, 300), "the second load was refused");
	}

	[Fact]
	public void MapButtonsShowStateAndStarsAndAPickedLevelStarts()
	{
		StartAndSignIn();
		ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 1, 2000);
		EngineHost.RegisterScene(2, "Game", () => new GameObject("GameRoot"));
		CampaignMapUnity map = BuildWorldMap();
		LevelButtonNewUnity[] buttons = map.GetComponentsInChildren<LevelButtonNewUnity>();

		// The buttons follow the map places in order: level 1 won, level 2 the current one, level
		// 3 held back by its star requirement.
		Assert.Equal(new[] { "LevelMapDone", "LevelMapCurrent", "LevelMapRequirementsLocked" }, Array.ConvertAll(buttons, b => b.icon.sprite.name));
		// 2000 on level 1 is 3 stars.
		Assert.Equal("StarMap3", buttons[0].starsDone.sprite.name);

		// A drag scrolls the map; a tap on level 2 picks it and, with no start popup in the scene, starts it.
		Camera camera = Camera.main;
		// The pointer goes down at x 640 and moves 30 pixels left per frame for five frames, 150
		// pixels in all; the camera must end more than 1 world unit right of its start.
		Press(map.gameObject, new Vector3(640, 600, 0));
		for (int i = 1; i <= 5; i++) { Input.SetMousePosition(new Vector3(640 - 30 * i, 600, 0)); EngineHost.Frame(); }
		Release();
		Assert.True(camera.transform.position.x > 1f, "the drag did not scroll the map");

		// The screen point is taken from the camera after the scroll, so the press lands on level
		// 2 where it now is.
		Press(buttons[1].gameObject, camera.WorldToScreenPoint(buttons[1].transform.position));
		Release();
		Assert.True(EngineHost.RunUntil(() => GameObject.Find("GameRoot") != null, 300), "the picked level did not start");
		// Same instance: the level started is the shipped config of FirstCampaign 2.
		Assert.Same(ProgressLogic.GetLevelConfig(Campaign.FirstCampaign, 2), The.nextLevel);
	}

	// The player's face stands on the furthest level won when the map starts; the friends' faces come
	// with their scores from the server once the friends arrive.
	[Fact]
	public void FacesOfThePlayerAndFriendsStandOnTheFurthestLevelsTheyWon()
	{
		// ann has won level 1 and bob levels 1 and 2, each with score 1500 and 2 stars.
		foreach (var (uid, levels) in new[] { ("fb-ann", 1), ("fb-bob", 2) })
		{
			var account = server.accounts["FACEBOOK:" + uid] = new GameServerStandIn.Account { partner = "FACEBOOK", uid = uid, name = uid };
			account.wins["FirstCampaign"] = new SortedDictionary<int, (int, int)>();
			for (int level = 1; level <= levels; level++)
				account.wins["FirstCampaign"][level] = (1500, 2);
		}
		// Friend info is cleared so that faces only come from this test's friends.
		Friends.myFriendInfo = null;
		StartAndSignIn();
		ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 1, 2000);
		LevelButtonNewUnity[] buttons = BuildWorldMap().GetComponentsInChildren<LevelButtonNewUnity>();
		// Before any friends are known, level 1 holds just the player's face, level 1 being the
		// furthest won.
		Assert.Equal(new[] { Auth.GetClientUid() }, Faces(buttons[0]));

		Friends.UpdateFriends(new List<FriendInfo> { new FriendInfo { uid = "fb-ann" }, new FriendInfo { uid = "fb-bob" } });
		// ann stops at level 1 and bob at level 2, so level 1 gains one face and level 2 gets one.
		Assert.True(RunFramesUntil(() => Faces(buttons[0]).Length == 2 && Faces(buttons[1]).Length == 1), "the friends' faces did not come");
		Assert.Equal(new[] { Auth.GetClientUid(), "fb-ann" }, Faces(buttons[0]));
		Assert.Equal(new[] { "fb-bob" }, Faces(buttons[1]));
		Assert.Empty(Faces(buttons[2]));
	}

	/// <summary>
	/// Uids of the friend buttons under a level button, in child order; empty when it has none.
	/// </summary>
	static string[] Faces(LevelButtonNew button)
	{
		return Array.ConvertAll(button.GetComponentsInChildren<FriendButtonUnity>(), f => f.friendInfo.uid);
	}

	// FirstCampaign 3 needs 4 stars: its map button opens the unlock popup, whose unlock button
	// works only once the stars are there.
	[Fact]
	public void LevelWithUnmetRequirementsStaysLockedAndOpensOnceTheyAreMet()
	{
		StartAndSignIn();
		EngineHost.RegisterScene(2, "Game", () => new GameObject("GameRoot"));
		ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 1, 2000);
		// 100 on level 2 leaves the total below the 4 stars level 3 needs; 3 come from level 1.
		ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 2, 100);
		CampaignMapUnity map = BuildWorldMap();
		LevelButtonNewUnity level3 = map.GetComponentsInChildren<LevelButtonNewUnity>()[2];
		AddUnlockPopup();

		LevelUnlockPopup popup = Tap(level3);
		Assert.False(popup.requirementsButton.UnlockButton.isEnabled);
		Assert.Equal("LevelMapRequirementsLocked", level3.icon.sprite.name);
		popup.Cancel();
		Assert.True(EngineHost.RunUntil(() => UnityEngine.Object.FindObjectOfType<LevelUnlockPopup>() == null, 100));

		// 1500 on level 2 adds 1 star, making 4, yet the level stays locked until its unlock
		// button is pressed.
		ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 2, 1500);
		Assert.False(ProgressLogic.IsLevelUnlocked(Campaign.FirstCampaign, 3));
		popup = Tap(level3);
		Assert.Equal("LevelMapRequirementsCurrentMet", level3.icon.sprite.name);
		Assert.True(popup.requirementsButton.UnlockButton.isEnabled);
		// The click is sent through UICamera as NGUI delivers it, not by calling the handler.
		UICamera.Notify(popup.requirementsButton.UnlockButton.gameObject, "OnClick", null);

		Assert.True(ProgressLogic.IsLevelUnlocked(Campaign.FirstCampaign, 3));
		Assert.True(EngineHost.RunUntil(() => GameObject.Find("GameRoot") != null, 300), "the unlocked level did not start");
		// The unlocked state must also be written to the local save under "Save_Data".
		Assert.Contains("\"3\":{\"_t\":\"LevelProgress\",\"state\":\"Unlocked\"", PlayerPrefs.GetString("Save_Data"));
	}

	/// <summary>
	/// Returns null when the tap opened no popup.
	/// </summary>
	static LevelUnlockPopup Tap(LevelButtonNewUnity button)
	{
		Press(button.gameObject, Camera.main.WorldToScreenPoint(button.transform.position));
		Release();
		return UnityEngine.Object.FindObjectOfType<LevelUnlockPopup>();
	}

	// The scene's popups: the unlock popup prefab with its requirements and unlock buttons.
	static void AddUnlockPopup()
	{
		GameObject prefab = EngineHost.NewPrefab("LevelUnlockPopup");
		prefab.AddComponent<UIPanel>();
		var popup = prefab.AddComponent<LevelUnlockPopup>();
		popup.requirementsButton = Child(prefab, "Requirements").AddComponent<LevelRequirementsButton>();
		popup.requirementsButton.UnlockButton = Child(popup.requirementsButton.gameObject, "Unlock").AddComponent<UIButton>();
		var settings = new GameObject("GuiSettings");
		// Kept inactive while the popup manager and its popup list are filled, so they are set
		// before the components start.
		settings.SetActive(false);
		settings.AddComponent<GuiSettings>().popupManager = settings.AddComponent<PopupManager>();
		settings.GetComponent<PopupManager>().popups.Add(popup);
		settings.SetActive(true);
	}

	[Fact]
	public void CampaignSelectionButtonFollowsUnlockAndOpensTheCampaignMap()
	{
		StartAndSignIn();
		EngineHost.RegisterScene(3, "WorldMap", () => new GameObject("WorldMapRoot"));
		var screen = new GameObject("CampaignSelection");
		screen.SetActive(false);
		// Both tiles exist before CampaignSelectionScreen is added, and the screen is activated
		// last.
		CampaignSelectionButton first = CampaignButton(screen, Campaign.FirstCampaign), second = CampaignButton(screen, Campaign.SecondCampaign);
		screen.AddComponent<CampaignSelectionScreen>();
		screen.SetActive(true);
		Assert.True(first.activePanel.activeSelf);
		Assert.True(second.disabledPanel.activeSelf);
		Assert.False(second.GetComponent<UIButton>().isEnabled);

		ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 1, 2000);
		ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 2, 1500);
		ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 3, 2000);
		// The screen is switched off and on so that it shows the new progress.
		screen.SetActive(false);
		screen.SetActive(true);
		// 3 + 1 + 1: levels 1 and 3 at 2000 and level 2 at 1500 give 5 stars.
		Assert.Equal("5/9 [star]", first.stars.text);
		Assert.True(first.enabledPanel.activeSelf && second.activePanel.activeSelf);
		Assert.True(second.GetComponent<UIButton>().isEnabled);

		UICamera.Notify(second.gameObject, "OnClick", null);
		// A click on an enabled campaign hides the selection screen while the map loads.
		Assert.False(screen.activeSelf);
		Assert.True(EngineHost.RunUntil(() => GameObject.Find("WorldMapRoot") != null, 300), "the campaign map did not load");
		Assert.Equal(Campaign.SecondCampaign, The.scenesLogic.GetCurrentWorldmapCampaign());
	}

	/// <summary>
	/// A tile named after the campaign, with a UIButton, the three state panels and a star label as
	/// children.
	/// </summary>
	static CampaignSelectionButton CampaignButton(GameObject screen, Campaign campaign)
	{
		GameObject tile = Child(screen, campaign.ToString());
		tile.AddComponent<UIButton>();
		var button = tile.AddComponent<CampaignSelectionButton>();
		button.campaign = campaign;
		button.enabledPanel = Child(tile, "Enabled");
		button.activePanel = Child(tile, "Active");
		button.disabledPanel = Child(tile, "Disabled");
		button.stars = Child(tile, "Stars").AddComponent<UILabel>();
		return button;
	}

	[Fact]
	public void LevelConfigWrittenAndReadBackIsEqual()
	{
		// Level 3 is chosen because it has a requirement, so the round trip is also checked to
		// keep the 4 stars.
		var shipped = (LevelConfig)ProgressLogic.GetLevelConfig(Campaign.FirstCampaign, 3);
		string written = shipped.Serialize();

		var copy = new GameObject("Copy").AddComponent<LevelConfig>();
		LevelConfig.Deserialize(written, copy);

		// Writing the copy must give back the same text as the shipped config.
		Assert.Equal(written, copy.Serialize());
		Assert.Equal(4, copy.GetRequirements().GetStars());
	}

	[Fact]
	public void ServerLevelPatchChangesTheLevelsMoves()
	{
		// The patch is served before sign-in; the wait is on patchVersion because it is applied
		// after the level objects already exist.
		server.levelPatches.Add(new System.Text.Json.Nodes.JsonObject { ["campaign"] = "FirstCampaign", ["level"] = 1, ["moves"] = 12, ["patchVersion"] = 1000 });
		StartAndSignIn();

		LevelConfigAbstract level = ProgressLogic.GetLevelConfig(Campaign.FirstCampaign, 1);
		Assert.True(RunFramesUntil(() => level.patchVersion == 1000), "the patch was not applied");
		Assert.Equal(12, level.GetMoveLimit());
	}

	// A community level published to the levels server (and checked there) comes back as a random
	// level to play.
	[Fact]
	public void CommunityLevelIsPublishedAndPlayedFromTheLevelsServer()
	{
		StartAndSignIn();
		// Community levels go to the editor path of the same server.
		The.config.levelsUrl = server.BaseUrl + "levels/editor/";
		EngineHost.RegisterScene(2, "Game", () => new GameObject("GameRoot"));
		LevelConfigAbstract level = ProgressLogic.GetLevelConfig(Campaign.FirstCampaign, 2);

		ServerLevels.Publish(level);
		// Waits for both the server to hold the level and the client to finish sending.
		Assert.True(RunFramesUntil(() => server.communityLevels.Count == 1 && !ServerLevels.sending));
		// The level is marked checked on the server, so the checked-level load can pick it.
		server.communityLevels[0]["checked"] = true;
		The.scenesLogic.LoadCheckedLevelButton();

		Assert.True(RunFramesUntil(() => GameObject.Find("GameRoot") != null), "the community level did not start");
		Assert.Equal(GameKind.RandomServerLevel, The.gameKind);
		// Equal full hashes: the level played has the published content.
		Assert.Equal(level.GetFullHash(), The.nextLevel.GetFullHash());
	}

	// Unity's part of a tap: the pointer goes down over an object, which gets OnMouseDown.
	static void Press(GameObject target, Vector3 screenPoint)
	{
		// The position is set before the button goes down so the frame sees the press at that
		// point.
		Input.SetMousePosition(screenPoint);
		Input.SetMouseButton(0, true);
		target.SendMessage("OnMouseDown");
		EngineHost.Frame();
	}

	static void Release()
	{
		// Three frames let the release turn into a click or the end of a drag.
		Input.SetMouseButton(0, false);
		EngineHost.RunFrames(3);
	}

	// The world map scene as the editor holds it: a camera, a 40x10 map with three level places
	// (FirstCampaign 1-3) and the level button prefab with its sprites.
	static CampaignMapUnity BuildWorldMap()
	{
		// The tag is what Camera.main looks up; z -10 keeps the camera in front of the map at z 0.
		var camera = new GameObject("Main Camera") { tag = "MainCamera" };
		camera.AddComponent<Camera>();
		camera.transform.position = new Vector3(0, 0, -10);

		GameObject prefab = EngineHost.NewPrefab("LevelButton");
		var button = prefab.AddComponent<LevelButtonNewUnity>();
		// Each public Sprite field gets a sprite named after the field, which is how icon names
		// such as "LevelMapDone" can be asserted.
		foreach (var field in typeof(LevelButtonNewUnity).GetFields())
			if (field.FieldType == typeof(Sprite))
				field.SetValue(button, NewSprite(field.Name, 100, 100));
		button.icon = Child(prefab, "Icon").AddComponent<SpriteRenderer>();
		button.starsDone = Child(prefab, "Stars").AddComponent<SpriteRenderer>();
		button.levelLabel = Child(prefab, "Label").AddComponent<TextLabel>();
		// The collider gives the button an area for presses to hit.
		prefab.AddComponent<BoxCollider2D>();

		var root = new GameObject("WorldMap");
		// The root stays inactive until the map, its places and WorldMapLogic are wired.
		root.SetActive(false);
		var map = root.AddComponent<CampaignMapUnity>();
		map.mapScrollType = MapScrollType.Horizontal;
		map.levelButtonPrefab = button;
		map.Textures = Child(root, "Textures");
		Child(map.Textures, "Background").AddComponent<SpriteRenderer>().sprite = NewSprite("Background", 4000, 1000);
		map.Levels = Child(root, "Levels");
		for (int i = 1; i <= 3; i++)
		{
			var place = Child(map.Levels, "Level" + i).AddComponent<LevelButtonNewLoaderUnity>();
			place.campaign = Campaign.FirstCampaign;
			place.levelIndex = i;
			// The places sit at x -10, 0 and 10, 10 units apart.
			place.transform.position = new Vector3(-10 + 10 * (i - 1), 0, 0);
		}
		GameObject face = EngineHost.NewPrefab("FriendButton");
		face.AddComponent<FriendButtonUnity>().nameLabel = Child(face, "Name").AddComponent<UILabel>();
		root.AddComponent<WorldMapLogic>().friendButtonPrefab = face.GetComponent<FriendButtonUnity>();
		root.SetActive(true);
		// One frame lets the map build its level buttons before they are looked up.
		EngineHost.Frame();
		return map;
	}

	static GameObject Child(GameObject parent, string name)
	{
		var child = new GameObject(name);
		child.transform.SetParent(parent.transform, false);
		return child;
	}

	static Sprite NewSprite(string name, int width, int height)
	{
		Sprite sprite = Sprite.Create(null, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
		sprite.name = name;
		return sprite;
	}
}

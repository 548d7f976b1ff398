/*
 * Plays first-campaign levels through the engine host against a local GameServerStandIn. The
 * constructor points the config at that server, registers BuildGameScene as the builder of the
 * game scene and waits until saves are ready and the server holds an account. Most tests then
 * start a level as a map button does, wait for GameInProgress, and set score, moves or jelly count
 * directly on GameLogic. They then wait for the popup that follows and check lives, saved progress
 * and what the server recorded. The game's state lives in statics such as The and Wealth, so each
 * test's steps rely on what earlier steps left there.
 */
using System.Collections.Generic;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

// Playing a level: the game scene holds GameLogic, the GUI root with the popups'
// prefabs, the boosters, score and goals panels; a level starts the way a map button starts it.
public class LevelTests : EngineTest
{
	/// <summary>
	/// Created per test instance; Dispose stops it after the engine is torn down.
	/// </summary>
	readonly GameServerStandIn server = new GameServerStandIn();
	/// <summary>
	/// Set again each time the game scene is built, so it refers to the latest scene's popups.
	/// </summary>
	PopupManager manager;

	public LevelTests()
	{
		The.config.serverUrl = server.BaseUrl;
		The.partnerSetup.partner = PartnerKind.PlaystoreAndroid;
		The.gameKind = GameKind.Campaign;
		The.scenesLogic = new ScenesLogic();
		AllLevels.InitializeLevels();
		// Each load of the game scene runs BuildGameScene, so a restart or the next level gets
		// fresh objects.
		EngineHost.RegisterScene((int)Scenes.Game, "Game", BuildGameScene);
		// The menu's start on a fresh install: sign-in with this server and the progress.
		Integration.Init();
		// Sign-in is asynchronous; frames run until the progress is loaded and the server has
		// created an account.
		Assert.True(RunFramesUntil(() => Saves.isReady && server.accounts.Count > 0), "progress never became ready");
	}

	public override void Dispose()
	{
		base.Dispose();
		server.Dispose();
	}

	// The game scene as the editor holds it.
	void BuildGameScene()
	{
		var root = new GameObject("UI Root");
		root.AddComponent<UIRoot>();
		manager = root.AddComponent<PopupManager>();
		var win = Prefab<WinLevelPopup>(manager);
		win.PlayButton = Child<UIButton>(win.gameObject, "Replay");
		win.NextButton = Child<UIButton>(win.gameObject, "Next");
		win.QuitButton = Child<UIButton>(win.gameObject, "Quit");
		win.starsWidget = Child<StarsWidget>(win.gameObject, "Stars");
		// Three star sprites, which the win test waits to see all lit.
		for (int i = 0; i < 3; i++)
			win.starsWidget.stars.Add(Child<UISprite>(win.starsWidget.gameObject, "Star" + i));
		var lose = Prefab<LoseLevelPopup>(manager);
		lose.PlayButton = Child<UIButton>(lose.gameObject, "Retry");
		lose.ToMapButton = Child<UIButton>(lose.gameObject, "ToMap");
		var mission = Prefab<MissionPopup>(manager);
		mission.text = Child<UILabel>(mission.gameObject, "Goal");
		mission.winConditionPanel = Child<WinConditionPanel>(mission.gameObject, "Goals");
		var goal = Child<DestroyAllJellyPanel>(mission.winConditionPanel.gameObject, "Jelly");
		goal.count = Child<UILabel>(goal.gameObject, "Count");
		// The creme goal has no fields bound; on a jelly level it must stay inactive.
		Child<DestroyAllCremePanel>(mission.winConditionPanel.gameObject, "Creme");
		var spell = Prefab<SpellPopup>(manager);
		spell.spellUseButton = Child<UIButton>(spell.gameObject, "Use");
		spell.spellCount = Child<UILabel>(spell.gameObject, "Count");
		spell.spellCountSmall = Child<UILabel>(spell.gameObject, "CountSmall");
		spell.tutorialButton = Child<TutorialButton>(spell.gameObject, "Tutorial");
		// The booster tutorial test checks that this finger is shown.
		spell.tutorialButton.hintFinger = Child<UISprite>(spell.tutorialButton.gameObject, "Finger").gameObject;
		var rescue = Prefab<PreLoseSpellPopup>(manager);
		rescue.spellCount = Child<UILabel>(rescue.gameObject, "Count");
		rescue.spellCountSmall = Child<UILabel>(rescue.gameObject, "CountSmall");
		rescue.spellUseButton = Child<UIButton>(rescue.gameObject, "Use");
		rescue.CloseButton = Child<UIButton>(rescue.gameObject, "Close");
		rescue.priceButton = Child<PriceButton>(rescue.gameObject, "Buy");
		// The buy button gets its own UIButton on the same object; the rescue test clicks it.
		rescue.priceButton.button = rescue.priceButton.gameObject.AddComponent<UIButton>();
		rescue.priceButton.label = Child<UILabel>(rescue.priceButton.gameObject, "Label");
		rescue.priceButton.price = Child<UILabel>(rescue.priceButton.gameObject, "Price");
		rescue.lostLabel = Child<UILabel>(rescue.gameObject, "Lost");
		rescue.spellName = Child<UILabel>(rescue.gameObject, "Name");
		var liveLost = Prefab<LiveLostPopup>(manager);
		liveLost.CloseButton = Child<UIButton>(liveLost.gameObject, "Close");
		// Called once every popup prefab has its fields bound.
		manager.ManualAwake();

		// The tutorial screen prefab with its booster part, and the boosters panel.
		GameObject tutorial = EngineHost.NewPrefab("TutorialScreen");
		var screen = tutorial.AddComponent<TutorialScreenUniversal>();
		Child<PanelBorder>(tutorial, "Border");
		screen.prefabs = new List<TutorialPrefabConfig> { new TutorialPrefabConfig { kind = TutorialKind.Booster, prefab = Child<UILabel>(tutorial, "Booster").gameObject } };
		new GameObject("GamePrefabs").AddComponent<GamePrefabsAbstract>().tutorialScreen = screen;
		var booster = new GameObject("BoosterParent");
		booster.transform.SetParent(root.transform, false);
		// Components added while the object is inactive do not run Awake until it is activated, so
		// the button and panel fields are set before their Awake.
		booster.SetActive(false);
		var button = Child<BoosterButton>(booster, "AddMoves");
		button.spell = SpellKind.AddMoves;
		button.button = button.gameObject.AddComponent<UIButton>();
		button.icon = Child<UISprite>(button.gameObject, "Icon");
		button.activeState = Child<UISprite>(button.gameObject, "Active").gameObject;
		button.highlightedState = Child<UISprite>(button.gameObject, "Light").gameObject;
		booster.AddComponent<BoosterPanel>().boosterButtons = new List<BoosterButton> { button };
		booster.SetActive(true);

		var scorePanel = Child<ScorePanel>(root, "ScorePanel");
		scorePanel.score = Child<UILabel>(scorePanel.gameObject, "Score");
		scorePanel.star1 = Child<UISprite>(scorePanel.gameObject, "Star1");
		scorePanel.star2 = Child<UISprite>(scorePanel.gameObject, "Star2");
		scorePanel.star3 = Child<UISprite>(scorePanel.gameObject, "Star3");
		scorePanel.starsCurve = new AnimationCurve();
		var jellies = Child<DestroyAllJellyPanel>(root, "DestroyAllJellyPanel");
		jellies.count = Child<UILabel>(jellies.gameObject, "Count");

		// GameLogic is added last, after the popups, panels and boosters exist.
		new GameObject("GameLogic").AddComponent<GameLogic>();
	}

	static LevelConfigAbstract Level(int index)
	{
		// Returns the shared config, so tests that change it (intro scene, tutorial, free
		// boosters) change what StartLevel plays.
		return ProgressLogic.GetLevelConfig(Campaign.FirstCampaign, index);
	}

	GameLogic StartLevel(int index)
	{
		// Opens the start popup as a map level button does; frames then run until the game scene
		// is loaded and playing.
		GuiBase.TryShowDifficultySelectorPopup(CampaignLevelIndex.ConstructValidLevelIndex(Campaign.FirstCampaign, index), true);
		Assert.True(RunFramesUntil(() => GameLogicAbstract.GameInProgress()), "the game scene did not start");
		return The.gameLogic;
	}

	static new T Shown<T>() where T : IngamePopupGeneral
	{
		// Hides the base helper and returns the first open popup of that type, or null.
		return IngamePopupGeneral.popups.OfType<T>().FirstOrDefault();
	}

	[Fact]
	public void LevelStartsWithItsMoveLimitAndWinRecordsScoreStarsAndNextLevel()
	{
		int lives = Wealth.Get(WealthType.LIVES);
		// Starting spends a life.
		GameLogic logic = StartLevel(1);
		Assert.Equal(20, (int)logic.MoveLimit);
		Assert.Equal(lives - 1, Wealth.Get(WealthType.LIVES));
		// Level 1 is a score level with a target of 1000 points and 20 moves.
		Assert.Equal("Score 1000 points", Shown<MissionPopup>().text.text);

		logic.score = 2000;
		EngineHost.Frame();
		// A score above the target does not end the level by itself; it ends only when the moves
		// run out.
		Assert.True(GameLogicAbstract.GameInProgress(), "a score level ended before its moves ran out");
		// Using all 20 moves ends the level with the score of 2000.
		logic.moves = 20;
		Assert.True(RunFramesUntil(() => Shown<WinLevelPopup>() != null), "no win popup");
		WinLevelPopup win = Shown<WinLevelPopup>();
		// 2000 points earn all three stars on level 1.
		Assert.True(RunFramesUntil(() => win.starsWidget.stars.All(s => s.spriteName == "star-active")), "the win popup did not light three stars");

		Assert.Equal(2000, ProgressLogic.GetLevelScores(Campaign.FirstCampaign, 1));
		Assert.Equal(3, ProgressLogic.GetStars(Campaign.FirstCampaign, 1));
		Assert.True(ProgressLogic.IsLevelUnlocked(Campaign.FirstCampaign, 2));
		// A win gives back the life spent at the start.
		Assert.Equal(lives, Wealth.Get(WealthType.LIVES));
		Assert.True(RunFramesUntil(() => server.accounts.Values.Any(a => a.wins.ContainsKey("FirstCampaign"))), "win not reported");
		// The server keeps (score, stars) per level index under the campaign name.
		Assert.Equal((2000, 3), server.accounts.Values.First(a => a.wins.ContainsKey("FirstCampaign")).wins["FirstCampaign"][1]);

		UICamera.Notify(win.NextButton.gameObject, "OnClick", null);
		Assert.True(RunFramesUntil(() => The.gameLogic != logic && GameLogicAbstract.GameInProgress()), "Next did not start the next level");
		Assert.Equal(2, The.level.levelParameters.index);
		// Level 2 has a move limit of 25.
		Assert.Equal(25, (int)The.gameLogic.MoveLimit);
	}

	// Out of moves, the rescue offer comes first: bought, its moves play on; closed, the loss goes
	// on through the life-lost popup to the lose popup.
	[Fact]
	public void LosingKeepsTheSpentLifeAndRetrySpendsAnother()
	{
		int lives = Wealth.Get(WealthType.LIVES);
		GameLogic logic = StartLevel(1);
		logic.score = 500;
		// 500 is below the 1000 target, so running out of moves is a loss.
		logic.moves = 20;
		Assert.True(RunFramesUntil(() => Shown<PreLoseSpellPopup>() != null), "no rescue offer");
		Assert.Equal("Out of moves\nYou did not score 1000 points", Shown<PreLoseSpellPopup>().lostLabel.text);
		Assert.Equal("Extra moves booster", Shown<PreLoseSpellPopup>().spellName.text);
		// Buying the offer adds 5 moves: 20 becomes 25.
		Click(Shown<PreLoseSpellPopup>().priceButton.button);
		Assert.True(RunFramesUntil(() => Shown<PreLoseSpellPopup>() == null), "the offer stayed");
		Assert.Equal(25, (int)logic.MoveLimit);
		Assert.True(GameLogicAbstract.GameInProgress(), "the bought moves did not play on");

		// Using the bought moves as well brings the offer back.
		logic.moves = 25;
		Assert.True(RunFramesUntil(() => Shown<PreLoseSpellPopup>() != null), "no second rescue offer");
		Click(Shown<PreLoseSpellPopup>().CloseButton);
		Assert.True(RunFramesUntil(() => Shown<LiveLostPopup>() != null), "no life-lost popup");
		// The lose popup waits until the life-lost popup is closed.
		Assert.Null(Shown<LoseLevelPopup>());
		Click(Shown<LiveLostPopup>().CloseButton);
		Assert.True(RunFramesUntil(() => Shown<LoseLevelPopup>() != null), "no lose popup");
		// The life spent at the start is not given back on a loss.
		Assert.Equal(lives - 1, Wealth.Get(WealthType.LIVES));
		Assert.Equal(0, ProgressLogic.GetLevelScores(Campaign.FirstCampaign, 1));
		Assert.False(ProgressLogic.IsLevelUnlocked(Campaign.FirstCampaign, 2));

		UICamera.Notify(Shown<LoseLevelPopup>().PlayButton.gameObject, "OnClick", null);
		Assert.True(RunFramesUntil(() => The.gameLogic != logic && GameLogicAbstract.GameInProgress()), "retry did not restart the level");
		// Retry builds a new GameLogic at 0 moves and spends a second life.
		Assert.Equal(0, (int)The.gameLogic.moves);
		Assert.Equal(lives - 2, Wealth.Get(WealthType.LIVES));
	}

	// A fresh install skips the map: its first start spends a life as a start from the map does.
	[Fact]
	public void FirstStartWithoutTheMapSpendsOneLife()
	{
		// With the map skipped, LoadMapOrGame goes straight into the first level.
		ProgressLogic.startCampaignOnMap = false;
		int lives = Wealth.Get(WealthType.LIVES);
		The.scenesLogic.LoadMapOrGame();
		Assert.True(RunFramesUntil(() => GameLogicAbstract.GameInProgress()), "the first level did not start");
		Assert.Equal(1, The.level.levelParameters.index);
		Assert.Equal(lives - 1, Wealth.Get(WealthType.LIVES));
	}

	[Fact]
	public void GoalsPanelCountsJelliesDownAndClearedGoalsWinWithMovesLeft()
	{
		// Only level 1 is open on a fresh save, so level 2 is unlocked first.
		ProgressLogic.UnlockLevel(Campaign.FirstCampaign, 2);
		GameLogic logic = StartLevel(2);
		WinConditionPanel goals = Shown<MissionPopup>().winConditionPanel;
		Assert.Equal("Clear all the jelly", Shown<MissionPopup>().text.text);
		// Level 2 starts with 9 jellies.
		Assert.Equal("9", goals.GetComponentInChildren<DestroyAllJellyPanel>().count.text);
		Assert.False(goals.GetComponentInChildren<DestroyAllCremePanel>(true).gameObject.activeSelf);
		var panel = GameObject.Find("DestroyAllJellyPanel").GetComponent<DestroyAllJellyPanel>();
		// The in-game panel's count is set on a frame.
		EngineHost.Frame();
		Assert.Equal("9", panel.count.text);

		logic.TotalNoOfJellies = 0;
		EngineHost.Frame();
		Assert.Equal("0", panel.count.text);
		Assert.Equal(panel.colorZero, panel.count.color);
		// Clearing every jelly does not win while the score is below one star.
		Assert.True(GameLogicAbstract.GameInProgress(), "won without the one-star score");

		// 1600 reaches one star but not two: Star1 turns white and Star2 does not.
		logic.score = 1600;
		Assert.True(RunFramesUntil(() => Shown<WinLevelPopup>() != null), "no win with moves left");
		ScorePanel scores = ScorePanel.instance;
		Assert.True(RunFramesUntil(() => scores.score.text == "1600"), "score panel did not follow the score");
		Assert.Equal(Color.white, scores.star1.color);
		Assert.NotEqual(Color.white, scores.star2.color);
		Assert.Equal(1, ProgressLogic.GetStars(Campaign.FirstCampaign, 2));
	}

	// The intro scene as the editor holds it: the NGUI root and the runner with its comic prefab.
	static void BuildIntroScene()
	{
		new GameObject("UI Root").AddComponent<UIRoot>();
		GameObject prefab = EngineHost.NewPrefab("Comix");
		LevelComix comix = prefab.AddComponent<LevelComix>();
		comix.comixPages = new List<GameObject> { Child<UIWidget>(prefab, "Page1").gameObject, Child<UIWidget>(prefab, "Page2").gameObject };
		comix.comixFrames = new UIWidget[0];
		comix.comixFramesPanels = new List<UIPanel>();
		comix.dialogBaloons = new List<GameObject>();
		new GameObject("ComixRunner").AddComponent<ComixRunner>().comixPrefab = comix;
	}

	[Fact]
	public void IntroComicShowsItsPagesThenStartsTheLevel()
	{
		// With an intro scene set, starting level 1 loads scene 5 first.
		Level(1).levelParameters.IntroScene = "Intro";
		EngineHost.RegisterScene(5, "Intro", BuildIntroScene);
		GuiBase.TryShowDifficultySelectorPopup(CampaignLevelIndex.ConstructValidLevelIndex(Campaign.FirstCampaign, 1), true);

		LevelComix comix = null;
		// The lambda stores what it finds, so comix is set once the first page shows.
		Assert.True(RunFramesUntil(() => (comix = Object.FindObjectOfType<LevelComix>()) != null && comix.comixPages[0].activeSelf), "the comic did not start");
		Assert.True(RunFramesUntil(() => comix.comixPages[1].activeSelf), "the second page never came");
		// The level is not playing while the comic runs.
		Assert.False(GameLogicAbstract.GameInProgress());
		Assert.True(RunFramesUntil(() => GameLogicAbstract.GameInProgress()), "the level did not start after the comic");
		Assert.Equal(20, (int)The.gameLogic.MoveLimit);
	}

	[Fact]
	public void BoosterTutorialPointsAtTheBoosterUntilItIsUsed()
	{
		var level = (LevelConfig)Level(1);
		level.tutorial.Add(new TutorialStep { booster = SpellKind.AddMoves });
		// The free booster gives the tutorial step a booster the player can use.
		level.freeBoosters.Add(new BoosterCount { spellKind = SpellKind.AddMoves, count = 1 });
		GameLogic logic = StartLevel(1);
		Assert.True(RunFramesUntil(() => TutorialScreen.popup != null), "no tutorial after the mission popup");
		Assert.True(TutorialScreen.popup.transform.Find("Booster").gameObject.activeSelf);
		BoosterButton button = Object.FindObjectOfType<BoosterButton>();
		// The booster button is highlighted while the tutorial points at it.
		Assert.True(button.highlightedState.activeSelf);

		UICamera.Notify(button.gameObject, "OnClick", null);
		SpellPopup popup = Shown<SpellPopup>();
		Assert.True(popup != null && popup.tutorialButton.hintFinger.activeSelf, "the spell popup does not point at its button");
		popup.CastBooster();
		// Casting Extra moves raises the limit from 20 to 25.
		Assert.Equal(25, (int)logic.MoveLimit);
		Assert.True(RunFramesUntil(() => TutorialScreen.popup == null), "the tutorial screen stayed");
	}

	// Its fields are set while inactive, as a scene is loaded before Awake.
	static RubyTutorialBubble NewBubble(GameObject parent)
	{
		var go = new GameObject("RubyBubble");
		// While the object is inactive, AddComponent does not run Awake, so widget and button are
		// set before it runs.
		go.SetActive(false);
		go.transform.SetParent(parent.transform, false);
		var bubble = go.AddComponent<RubyTutorialBubble>();
		bubble.widget = go.AddComponent<UIWidget>();
		bubble.button = Child<UIButton>(go, "Button");
		go.SetActive(true);
		return bubble;
	}

	[Fact]
	public void RubyBubbleShowsUntilSeenAndItsButtonOpensTheRubyShop()
	{
		// No game scene here: a UI root whose manager holds only the ruby shop prefab.
		var root = new GameObject("UI Root");
		root.AddComponent<UIRoot>();
		manager = root.AddComponent<PopupManager>();
		Prefab<BuyScreenNew>(manager);
		manager.ManualAwake();
		RubyTutorialBubble bubble = NewBubble(root);
		EngineHost.Frame();
		// The bubble is hidden on its first frame and shows later.
		Assert.False(bubble.gameObject.activeSelf);
		Assert.True(RunFramesUntil(() => bubble.gameObject.activeSelf), "the bubble never showed");

		UICamera.Notify(bubble.button.gameObject, "OnClick", null);
		Assert.True(RunFramesUntil(() => Shown<BuyScreenNew>() != null), "no ruby shop");
		RubyTutorialBubble later = NewBubble(root);
		// Once the shop has been opened, a new bubble stays hidden for all 90 frames.
		EngineHost.RunFrames(90);
		Assert.False(later.gameObject.activeSelf);
	}
}

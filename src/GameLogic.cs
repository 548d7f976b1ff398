using System;
using UnityEngine;

/// <summary>
/// The game logic of a campaign level. It starts from the level's config: the limits (in
/// GameLogicAbstract.Awake), the goal counters, the free boosters and the tutorial. Each frame it
/// runs the clock, shows the score on the ScorePanel and ends the game: a win once the goals are
/// met (goals with counters end it at once, a score goal when the moves or the time run out), a
/// loss when they run out first.
/// The life spent to start the level (DifficultySelectorPopup) comes back with a win
/// (ProgressLogic.SetLevelCompleted).
/// </summary>
public class GameLogic : GameLogicAbstract
{
	const int AddMovesAmount = 5;
	const float AddTimeAmount = 15f;

	public int TotalNoOfJellies;
	public int TotalNoOfChocolate;
	public int TotalNoOfMovingJellies;
	public int TotalNoOfCakes;
	public int TotalNoOfCreme;
	public int TotalNoOfChangelings;

	System.Random random = new System.Random();
	int tutorialStep;
	SpellKind pendingBooster = SpellKind.None;
	int shownScore = -1;
	bool rescueOffered;

	public override void Awake()
	{
		base.Awake();

		var level = The.levelAbstract as LevelConfig;
		if (level == null)
		{
			return;
		}
		TotalNoOfJellies = level.GetTotalNoOfJellies();
		TotalNoOfChocolate = level.GetTotalNoOfChocolate();
		TotalNoOfMovingJellies = level.GetTotalNoOfMovingJellies();
		TotalNoOfCakes = level.GetTotalNoOfCakes();
		TotalNoOfCreme = level.GetTotalNoOfCreme();
		TotalNoOfChangelings = level.GetTotalNoOfChangelings();
		// A level with a tutorial plays the same board every time.
		if (level.tutorial.Count > 0)
		{
			random = new System.Random(level.tutorialRandomSeed);
		}
		foreach (var free in level.freeBoosters)
		{
			if (free != null)
			{
				GlobalLogic.AddTempBoosters(free.spellKind, free.count);
			}
		}
	}

	void Start()
	{
		if (The.levelAbstract == null)
		{
			return;
		}
		gameStarted = true;
		MissionPopup.ShowPopup(The.levelAbstract, ShowTutorial);
	}

	/// <summary>
	/// A booster step of the level's tutorial shows the booster tutorial screen and highlights
	/// that booster's button alone; the screen closes once the steps ask for no booster.
	/// </summary>
	void ShowTutorial()
	{
		if (IsBoosterTutorialActive())
		{
			var booster = GetTutorialStep().booster;
			BoosterPanel.DisableAllExcept(booster);
			BoosterPanel.SetHighlight(booster);
			TutorialScreen.ShowPopup(TutorialKind.Booster);
		}
		else
		{
			TutorialScreen.CloseTutorialPopup();
		}
	}

	void Update()
	{
		if (!gameStarted || gameEnded || Paused || The.levelAbstract == null)
		{
			return;
		}
		if (The.levelAbstract.IsTimeLimit)
		{
			passedTime = (float)passedTime + Time.deltaTime;
		}
		if (ScorePanel.instance != null && (int)score != shownScore)
		{
			shownScore = (int)score;
			ScorePanel.instance.Sync();
		}

		var outOfMoves = The.levelAbstract.IsMoveLimit && LeftMoves <= 0;
		var outOfTime = The.levelAbstract.IsTimeLimit && TimeLeft <= 0;
		if (AreGoalsMet() && (outOfMoves || outOfTime || HasCountedGoals()))
		{
			Win();
		}
		else if (outOfMoves)
		{
			Lose(LostCondition.MovesOut);
		}
		else if (outOfTime)
		{
			Lose(LostCondition.TimeOut);
		}
	}

	/// <summary>
	/// The one-star score, and no item left of every "destroy all" goal.
	/// </summary>
	bool AreGoalsMet()
	{
		if ((int)score < The.levelAbstract.GetNeededScoreFor(1))
		{
			return false;
		}
		foreach (var condition in The.levelAbstract.AllWinConditions)
		{
			if (GetGoalCount(condition) > 0)
			{
				return false;
			}
		}
		return true;
	}

	bool HasCountedGoals()
	{
		foreach (var condition in The.levelAbstract.AllWinConditions)
		{
			if (GetGoalCount(condition) >= 0)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Items left for a goal with a counter; -1 for goals without one.
	/// </summary>
	int GetGoalCount(WinCondition condition)
	{
		switch (condition)
		{
			case WinCondition.DestroyAllJelly: return TotalNoOfJellies;
			case WinCondition.DestroyAllChocolate: return TotalNoOfChocolate;
			case WinCondition.DestroyAllMovingJelly: return TotalNoOfMovingJellies;
			case WinCondition.DestroyAllCakeCandy: return TotalNoOfCakes;
			case WinCondition.DestroyAllCreme: return TotalNoOfCreme;
			case WinCondition.DestroyAllChangeling: return TotalNoOfChangelings;
			default: return -1;
		}
	}

	/// <summary>
	/// Records the win (best score, stars, next level, report and save) and shows the win popup.
	/// </summary>
	public override void Win()
	{
		if (gameEnded)
		{
			return;
		}
		base.Win();
		gameEnded = true;
		gameFinished = true;
		var level = The.levelAbstract;
		LevelStat.ReportLevelEnd(true, (int)score, UsedBoostersCount(), startingRubies);
		if (The.gameKind == GameKind.Campaign && level != null)
		{
			var campaign = level.levelParameters.campaign;
			var index = level.levelParameters.index;
			level.firstCompletion = !ProgressLogic.IsLevelCompleted(campaign, index);
			ProgressLogic.SetLevelCompleted(campaign, index, score);
		}
		WinLevelPopup.ShowPopup();
	}

	/// <summary>
	/// Out of moves or time, the rescue offer comes first: its spell bought and used plays on,
	/// closing it goes on with the loss. The loss counts the failure in the save and tells of the
	/// life lost, then the lose popup (retry or quit) follows. After the game has ended only
	/// afterLoseAction runs.
	/// </summary>
	public override void Lose(LostCondition lostCondition, Action afterLoseAction = null)
	{
		if (gameEnded)
		{
			if (afterLoseAction != null)
			{
				afterLoseAction();
			}
			return;
		}
		SpellKind rescue = lostCondition == LostCondition.MovesOut ? SpellKind.AddMoves : lostCondition == LostCondition.TimeOut ? SpellKind.AddTime : SpellKind.None;
		if (rescue != SpellKind.None && !rescueOffered)
		{
			rescueOffered = true;
			PreLoseSpellPopup.ShowPopup(lostCondition, rescue, true, () =>
			{
				if (rescue == SpellKind.AddMoves ? LeftMoves <= 0 : TimeLeft <= 0)
				{
					Lose(lostCondition, afterLoseAction);
				}
				rescueOffered = false;
			});
			return;
		}
		gameEnded = true;
		gameFinished = true;
		var level = The.levelAbstract;
		LevelStat.ReportLevelEnd(false, (int)score, UsedBoostersCount(), startingRubies);
		if (The.gameKind == GameKind.Campaign && level != null && The.progress != null)
		{
			ProgressLogic.GetLevelProgress(level.levelParameters.campaign, level.levelParameters.index).TimesFailed++;
			Saves.SaveProgress();
		}
		LiveLostPopup.ShowPopup(lostCondition, afterLoseAction);
	}

	public override bool CanPopupsPauseGame()
	{
		return !gameEnded;
	}

	public override bool IsSpellNeededInLevel(SpellKind spell)
	{
		if (The.levelAbstract != null)
		{
			if (spell == SpellKind.AddMoves && !The.levelAbstract.IsMoveLimit) return false;
			if (spell == SpellKind.AddTime && !The.levelAbstract.IsTimeLimit) return false;
		}
		return base.IsSpellNeededInLevel(spell);
	}

	/// <summary>
	/// Extra moves and time apply at once. The killer waits for the candy to destroy, so it is
	/// only marked as cast.
	/// </summary>
	public override void CastBooster(SpellKind spell)
	{
		if (gameEnded || !CanCastNow(spell))
		{
			return;
		}
		switch (spell)
		{
			case SpellKind.AddMoves:
				MoveLimit = (int)MoveLimit + AddMovesAmount;
				break;
			case SpellKind.AddTime:
				TimeLimit = (float)TimeLimit + AddTimeAmount;
				break;
			default:
				pendingBooster = spell;
				return;
		}
		GlobalLogic.AddBoosterCount(spell, -1, true);
		OnBoosterUsed(spell);
		var step = GetTutorialStep();
		if (step != null && step.booster == spell)
		{
			tutorialStep++;
			ShowTutorial();
		}
	}

	protected internal override void UnCastBooster(SpellKind booster)
	{
		if (pendingBooster == booster)
		{
			pendingBooster = SpellKind.None;
		}
	}

	TutorialStep GetTutorialStep()
	{
		var level = The.levelAbstract as LevelConfigBoard;
		if (level == null || tutorialStep >= level.tutorial.Count)
		{
			return null;
		}
		return level.tutorial[tutorialStep];
	}

	/// <summary>
	/// True while the level's current tutorial step asks for a booster.
	/// </summary>
	public static bool IsBoosterTutorialActive()
	{
		var logic = The.gameLogic;
		if (logic == null || logic.gameEnded)
		{
			return false;
		}
		var step = logic.GetTutorialStep();
		return step != null && step.booster != SpellKind.None;
	}

	public int RandomRange(int min, int max)
	{
		return random.Next(min, max);
	}

	/// <summary>
	/// Sprite of an item: a normal candy is named by its colour, other items by kind and colour
	/// ("Cake", "LineHorizontalRed").
	/// </summary>
	public static string GetSprite(ItemKind itemKind, ColorKind color)
	{
		var colorName = color == ColorKind.None ? string.Empty : color.ToString();
		if (itemKind == ItemKind.Normal && colorName.Length > 0)
		{
			return colorName;
		}
		return itemKind + colorName;
	}

	/// <summary>
	/// Sprite of a cell kind, as the board blocks name them ("Jelly1", "MovingJelly").
	/// </summary>
	public static string GetSpriteCell(CellKind cellKind, ColorKind color)
	{
		return cellKind + (color == ColorKind.None ? string.Empty : color.ToString());
	}
}

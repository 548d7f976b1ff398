using System;
using UnityEngine;

/// <summary>
/// The start window of a level: its number, goal and best stars; Play spends a life and loads the
/// level. Without lives the lives popup opens instead.
/// </summary>
public class DifficultySelectorPopup : IngamePopup
{
	public UILabel levelLabel;
	public UILabel targetLabel;
	public StarsWidget starsWidget;
	public UIButton playButton;

	private LevelConfigAbstract currentLevel;

	public static bool PopupExists()
	{
		return PopupManager.PopupExists(typeof(DifficultySelectorPopup));
	}

	public static void ShowPopup(LevelConfigAbstract currentLevelConfig, Action onClose)
	{
		if (!PopupExists())
		{
			StartLevel(currentLevelConfig);
			return;
		}
		DifficultySelectorPopup popup = (DifficultySelectorPopup)PrefabLibrary.GetPreloadedPopup(typeof(DifficultySelectorPopup));
		popup.SetLevel(currentLevelConfig);
		popup.onClose = onClose;
		popup.StartAnimation();
	}

	/// <summary>
	/// A level takes a life when it starts (a win gives it back); unlimited lives spend none.
	/// </summary>
	internal static void StartLevel(LevelConfigAbstract level)
	{
		if (!Wealth.IsLivesOk())
		{
			Debug.Log("No lives to start level " + level.levelParameters.indexTotal);
			LifePopup.ShowPopup();
			return;
		}
		if (!Wealth.HasUnlimitedLives())
		{
			Wealth.Consume(WealthType.LIVES, 1, TransactionType.SpendLife);
		}
		The.scenesLogic.LoadLevel(level);
	}

	private void SetLevel(LevelConfigAbstract level)
	{
		currentLevel = level;
		if (levelLabel != null)
		{
			levelLabel.text = string.Format(Localization.Get("LevelName"), level.levelParameters.indexTotal);
		}
		if (targetLabel != null)
		{
			targetLabel.text = level.GetShortTargetText();
		}
		if (starsWidget != null)
		{
			starsWidget.SetLevelConfig(level, ProgressLogic.GetLevelScores(level.levelParameters.campaign, level.levelParameters.index), false);
		}
		if (playButton != null)
		{
			EventDelegate.Set(playButton.onClick, Play);
		}
	}

	private void Play()
	{
		Cancel();
		StartLevel(currentLevel);
	}
}

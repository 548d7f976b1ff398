using System;
using UnityEngine;

/// <summary>
/// A level's unlock requirements (stars, keys from friends ...), with the unlock button enabled
/// when they may be used. Unlocking closes the popup, runs unlockAction and opens the level's
/// start window.
/// </summary>
public class LevelUnlockPopup : IngamePopup
{
	public LevelRequirementsButton requirementsButton;
	public UILabel levelLabel;

	public static void ShowPopup(LevelConfigAbstract levelAbstract, Action unlockAction, Action onClose, bool canUnlock)
	{
		Show(typeof(LevelUnlockPopup), levelAbstract, unlockAction, onClose, canUnlock);
	}

	internal static void Show(Type type, LevelConfigAbstract levelAbstract, Action unlockAction, Action onClose, bool canUnlock)
	{
		if (levelAbstract == null || !PopupManager.PopupExists(type))
		{
			Debug.LogWarning(type + " not shown for level " + levelAbstract);
			return;
		}
		LevelUnlockPopup popup = (LevelUnlockPopup)PrefabLibrary.GetPreloadedPopup(type);
		if (popup.levelLabel != null)
		{
			popup.levelLabel.text = string.Format(Localization.Get("LevelName"), levelAbstract.levelParameters.indexTotal);
		}
		popup.requirementsButton.Sync(levelAbstract);
		popup.requirementsButton.SetActions(() =>
		{
			popup.Cancel();
			if (unlockAction != null)
			{
				unlockAction();
			}
		}, onClose);
		if (canUnlock)
		{
			popup.requirementsButton.ShowAndEnableUnlockButton();
		}
		else
		{
			popup.requirementsButton.DisableUnlockButton();
		}
		popup.onClose = onClose;
		popup.StartAnimation();
	}
}

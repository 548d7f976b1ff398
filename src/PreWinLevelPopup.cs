using System;

/// <summary>
/// The short "level completed" splash with the level's number and stars that comes before the
/// win window; it closes by itself after closeTimeout, then onClose opens the win window.
/// </summary>
public class PreWinLevelPopup : WinLevelPopup
{
	public int closeTimeout = 2000;

	public static bool PopupExists()
	{
		return PopupManager.PopupExists(typeof(PreWinLevelPopup));
	}

	public new static void ShowPopup(Action onClose)
	{
		PreWinLevelPopup popup = (PreWinLevelPopup)PrefabLibrary.GetPreloadedPopup(typeof(PreWinLevelPopup));
		LevelConfigAbstract level = The.levelAbstract;
		if (popup.levelLabelNumber != null)
		{
			popup.levelLabelNumber.text = level.levelParameters.indexTotal.ToString();
		}
		if (popup.starsWidget != null)
		{
			popup.starsWidget.SetLevelConfig(level, (int)The.gameLogicAbstract.score);
		}
		popup.onClose = onClose;
		popup.StartAnimation();
		UIUtils.SetTimeout(popup.AutoClose, popup.closeTimeout, "PreWinLevelPopupAutoClose");
	}

	private void AutoClose()
	{
		if (this != null && !IsPopupNotShownOrInHidingProcess())
		{
			Close();
		}
	}
}

using System;

/// <summary>
/// Tells that the lost level took a life. Its close goes on to the lose popup (retry or quit);
/// without its prefab the lose popup follows at once.
/// </summary>
public class LiveLostPopup : IngamePopup
{
	public static bool PopupExists()
	{
		return PopupManager.PopupExists(typeof(LiveLostPopup));
	}

	public static void ShowPopup(LostCondition lostCondition, Action afterLoseAction)
	{
		Action showLosePopup = () => LoseLevelPopup.ShowPopup(lostCondition, afterLoseAction);
		if (!PopupExists())
		{
			showLosePopup();
			return;
		}
		LiveLostPopup popup = (LiveLostPopup)PrefabLibrary.GetPreloadedPopup(typeof(LiveLostPopup));
		popup.onClose = showLosePopup;
		popup.StartAnimation();
	}
}

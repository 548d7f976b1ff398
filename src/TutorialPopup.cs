using System;

/// <summary>
/// The game's rules, opened from the help button.
/// </summary>
public class TutorialPopup : ConfirmPopup
{
	public static bool PopupExists()
	{
		return PopupManager.PopupExists(typeof(TutorialPopup));
	}

	public static void ShowPopup(Action onClose = null)
	{
		Show(typeof(TutorialPopup), null, null, null, null, onClose);
	}
}

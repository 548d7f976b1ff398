using System;

/// <summary>
/// The bonus level cannot be played now; text says why.
/// </summary>
public class PopupBonusUnavailable : ConfirmPopup
{
	public static void ShowPopup(string text, Action onClose = null)
	{
		Show(typeof(PopupBonusUnavailable), text, null, null, null, onClose);
	}
}

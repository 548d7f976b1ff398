using System;

/// <summary>
/// The life was sent to the friend.
/// </summary>
public class GiftSentPopup : ConfirmPopup
{
	public static void ShowPopup(Action onClose = null)
	{
		Show(typeof(GiftSentPopup), null, null, null, null, onClose);
	}
}

using System;

/// <summary>
/// The friends were asked for lives.
/// </summary>
public class GiftRequestedPopup : ConfirmPopup
{
	public static void ShowPopup(Action onClose = null)
	{
		Show(typeof(GiftRequestedPopup), null, null, null, null, onClose);
	}
}

using System;

/// <summary>
/// Asks several friends at once for keys to a level (UNLOCK).
/// </summary>
public class AskMassKeysPopup : AskMassGiftPopup
{
	public new static void ShowPopup(GiftType giftType = GiftType.UNLOCK, Action onClose = null)
	{
		Show(typeof(AskMassKeysPopup), giftType, onClose);
	}
}

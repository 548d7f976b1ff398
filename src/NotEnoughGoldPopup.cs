using System;

/// <summary>
/// Not enough rubies: OK opens the ruby shop.
/// </summary>
public class NotEnoughGoldPopup : ConfirmPopup
{
	public static void ShowPopup(Action onClose = null)
	{
		Show(typeof(NotEnoughGoldPopup), null, null, () => PopupManager.OpenShop(ShopFocusType.Ruby, onClose), null, onClose);
	}
}

using System;

/// <summary>
/// More stars are needed (text says for what): OK opens the ruby shop to buy them.
/// </summary>
public class BuyStarsPopup : ConfirmPopup
{
	public static void ShowPopup(string text, Action onClose = null)
	{
		Show(typeof(BuyStarsPopup), text, null, () => PopupManager.OpenShop(ShopFocusType.Ruby, onClose), null, onClose);
	}
}

using System;

/// <summary>
/// The full screen form of BuyStarsPopup.
/// </summary>
public class BuyStarsScreenPopup : ConfirmPopup
{
	public static void ShowPopup(string text, Action onClose = null)
	{
		Show(typeof(BuyStarsScreenPopup), text, null, () => PopupManager.OpenShop(ShopFocusType.Ruby, onClose), null, onClose);
	}
}

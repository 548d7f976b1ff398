using System;

/// <summary>
/// The full screen ruby shop, with a line of text on top.
/// </summary>
public class BuyGoldBigScreenNew : BuyScreenNew
{
	public UILabel textLabel;

	public static void ShowPopup(string text, Action onClose)
	{
		BuyGoldBigScreenNew popup = Show(typeof(BuyGoldBigScreenNew), ShopFocusType.Ruby, onClose) as BuyGoldBigScreenNew;
		if (popup != null)
		{
			ConfirmPopup.SetText(popup.textLabel, text);
		}
	}
}

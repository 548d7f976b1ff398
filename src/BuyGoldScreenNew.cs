using System;

/// <summary>
/// The ruby shop opened because rubies are short: it tells how many more are needed.
/// </summary>
public class BuyGoldScreenNew : BuyScreenNew
{
	public UILabel headerLabel;
	public UILabel textLabel;
	public UILabel neededLabel;

	public static void ShowPopup(int neededAmount, string header, string text, Action onClose)
	{
		BuyGoldScreenNew popup = Show(typeof(BuyGoldScreenNew), ShopFocusType.Ruby, onClose) as BuyGoldScreenNew;
		if (popup != null)
		{
			ConfirmPopup.SetText(popup.headerLabel, header);
			ConfirmPopup.SetText(popup.textLabel, text);
			ConfirmPopup.SetText(popup.neededLabel, neededAmount.ToString());
		}
	}
}

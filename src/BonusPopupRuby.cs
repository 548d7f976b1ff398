/*
 * Calls SmallItemPopup.ShowReward with this type and the bonus response.
 */
using System;

public class BonusPopupRuby : SmallItemPopup
{
	public static void ShowPopup(BonusResponse bonusResponse, Action onClose)
	{
		ShowReward(typeof(BonusPopupRuby), bonusResponse, onClose);
	}
}

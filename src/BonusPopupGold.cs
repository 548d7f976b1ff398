/*
 * Passes the bonus response and onClose to ShowReward for this type.
 */
using System;

public class BonusPopupGold : SmallItemPopup
{
	public static void ShowPopup(BonusResponse bonusResponse, Action onClose)
	{
		ShowReward(typeof(BonusPopupGold), bonusResponse, onClose);
	}
}

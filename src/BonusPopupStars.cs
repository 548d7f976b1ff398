/*
 * Forwards the bonus response and onClose to ShowReward, this type.
 */
using System;

public class BonusPopupStars : SmallItemPopup
{
	public static void ShowPopup(BonusResponse bonusResponse, Action onClose)
	{
		ShowReward(typeof(BonusPopupStars), bonusResponse, onClose);
	}
}

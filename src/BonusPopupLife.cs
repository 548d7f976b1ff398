/*
 * Shows a bonus response's reward through ShowReward, typed as this class.
 */
using System;

public class BonusPopupLife : SmallItemPopup
{
	public static void ShowPopup(BonusResponse bonusResponse, Action onClose)
	{
		ShowReward(typeof(BonusPopupLife), bonusResponse, onClose);
	}
}

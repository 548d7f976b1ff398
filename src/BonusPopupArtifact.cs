/*
 * Hands a bonus response to SmallItemPopup.ShowReward under this popup type.
 */
using System;

public class BonusPopupArtifact : SmallItemPopup
{
	public static void ShowPopup(BonusResponse bonusResponse, Action onClose)
	{
		ShowReward(typeof(BonusPopupArtifact), bonusResponse, onClose);
	}
}

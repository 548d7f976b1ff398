using System;
using System.Collections.Generic;

/// <summary>
/// The daily chained bonus: the reward of the day, and the chain's day buttons with the days
/// before it done, the day itself highlighted and the days after it still to come.
/// </summary>
public class DailyBonusPopup : SmallItemPopup
{
	public List<DailyBonusButton> days = new List<DailyBonusButton>();

	public static void ShowPopup(BonusResponse bonusResponse, Action onClose)
	{
		DailyBonusPopup popup = ShowReward(typeof(DailyBonusPopup), bonusResponse, onClose) as DailyBonusPopup;
		if (popup != null)
		{
			popup.SetDay(bonusResponse.day);
		}
	}

	private void SetDay(int today)
	{
		foreach (DailyBonusButton dayButton in days)
		{
			dayButton.SetConfig(null);
			if (dayButton.day < today)
			{
				dayButton.SetPastDesign();
			}
			else if (dayButton.day == today)
			{
				dayButton.SetTodaysDesign();
			}
			else
			{
				dayButton.SetFutureDesign();
			}
		}
	}
}

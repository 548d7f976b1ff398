using System;
using System.Collections.Generic;

/// <summary>
/// The unlock popup of a campaign: the requirements of its first level.
/// </summary>
public class CampaignUnlockPopup : LevelUnlockPopup
{
	public static void ShowPopup(Campaign campaign, Action unlockAction, Action onClose, bool canUnlock)
	{
		List<LevelConfigAbstract> levels = The.campaigns.GetLevels(campaign);
		Show(typeof(CampaignUnlockPopup), levels.Count > 0 ? levels[0] : null, unlockAction, onClose, canUnlock);
	}
}

using System;
using System.Collections.Generic;

/// <summary>
/// The unlock popup of a campaign: the requirements of its first level. Where no level of the
/// campaign is loaded (the popup gallery loads none), its level 1 without requirements.
/// </summary>
public class CampaignUnlockPopup : LevelUnlockPopup
{
	public static void ShowPopup(Campaign campaign, Action unlockAction, Action onClose, bool canUnlock)
	{
		List<LevelConfigAbstract> levels = The.campaigns.GetLevels(campaign);
		LevelConfigAbstract first = levels.Count > 0 ? levels[0] : null;
		if (first == null)
		{
			first = new LevelConfigTest();
			first.SetCampaignIndex(campaign, 1);
		}
		Show(typeof(CampaignUnlockPopup), first, unlockAction, onClose, canUnlock);
	}
}

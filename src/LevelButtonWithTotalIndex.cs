/*
 * Identifies its level by a single total index. It names the button object from that index and
 * converts the index to a campaign and level for the inner levelButton, hiding that button when no
 * level matches.
 */
using UnityEngine;

public class LevelButtonWithTotalIndex : LevelButtonLoaderUnityAbstract
{
	public int totalIndex;

	protected override string GenerateDesiredButtonName()
	{
		// For example, totalIndex 12 with sub-level 2 gives "LevelButtonLoaderUnity12_2".
		if(subLevelIndex > 0)
		{
				return "LevelButtonLoaderUnity" + totalIndex + "_" + subLevelIndex;
		}
		else
		{
			return "LevelButtonLoaderUnity" + totalIndex;
		}
	}

	public override void SetLevelToInternalLevelButton ()
	{
		CampaignLevelIndex li = CampaignLevelIndex.GetCampaignLevelIndex(totalIndex, !Application.isPlaying);

		if(li != null)
		{
			levelButton.SetCampaignAndLevelIndex(li.campaign, li.levelIndex, subLevelIndex);
		}
		else
		{
			NGUITools.SetActiveSelf(levelButton.gameObject, false);
		}
	}

	public override int GetTotalLevelIndex ()
	{
		return totalIndex;
	}
}

using UnityEngine;

/// <summary>
/// The small world map of the world map popup: its level buttons show the levels of one
/// campaign in order, and buttons beyond the campaign's level count are hidden.
/// </summary>
public class WorldMapSimpleScript : MonoBehaviour
{
	public UILabel campaignLabel;

	LevelButtonNew[] levelButtons = new LevelButtonNew[0];

	public void Init()
	{
		levelButtons = GetComponentsInChildren<LevelButtonNew>(true);
	}

	public void SetCampaign(Campaign campaign)
	{
		if (campaignLabel != null)
		{
			campaignLabel.text = Localization.Get(campaign.ToString());
		}
		var levelCount = The.campaigns.GetLevelCount(campaign);
		for (int i = 0; i < levelButtons.Length; i++)
		{
			var shown = i < levelCount;
			NGUITools.SetActive(levelButtons[i].gameObject, shown);
			if (shown)
			{
				levelButtons[i].SetCampaignAndLevelIndex(campaign, i + 1, 0);
			}
		}
	}
}

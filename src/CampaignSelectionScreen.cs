using UnityEngine;

/// <summary>
/// The screen of campaign tiles. It hands itself to its CampaignSelectionButtons, starts the
/// campaign a tile picks and closes.
/// </summary>
public class CampaignSelectionScreen : MonoBehaviour
{
	CampaignSelectionButton[] buttons;

	void Awake()
	{
		buttons = GetComponentsInChildren<CampaignSelectionButton>(true);
		foreach (var button in buttons)
		{
			button.campaignSelectionScreen = this;
		}
	}

	public void DisableAllButtons()
	{
		foreach (var button in buttons)
		{
			button.Disable();
		}
	}

	/// <summary>
	/// Opens the campaign's map; a campaign started here keeps the map shown before its first
	/// level.
	/// </summary>
	public void StartCampaign(Campaign campaign)
	{
		ProgressLogic.startCampaignOnMap = true;
		ProgressLogic.StartCampaign(campaign);
	}

	public void Cancel()
	{
		NGUITools.SetActive(gameObject, false);
	}
}

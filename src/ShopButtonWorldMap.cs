/*
 * World-map shop button that opens the ruby shop when clicked, unless a popup is showing. Awake
 * enables it only once the highest unlocked level's total index reaches levelIndex. Its children
 * are active only while it is visible to a camera.
 */
using UnityEngine;

public class ShopButtonWorldMap : MonoBehaviour 
{
	public int levelIndex;
	
	void Awake()
	{
		CampaignLevelIndex maxlevel = ProgressLogic.GetMaxUnlockedLevelAndCampaign();
		Debug.Log(maxlevel);

		// If no unlocked level is returned, the button keeps whatever state the scene gave it.
		if(maxlevel != null)
		{
			if(maxlevel.GetTotalIndex() < levelIndex)
			{
				DisableButton();
			}
			else
			{
				EnableButton();
			}
		}
	}

	void OnBecameVisible()
	{
		NGUITools.SetActiveChildren(gameObject, true);
	}

	void OnBecameInvisible()
	{
		NGUITools.SetActiveChildren(gameObject, false);
	}

	void OnMouseDown()
	{
		if(IngamePopupGeneral.PopupsShown())
		{
			return;
		}

		Debug.Log("Showing shop?");
		PopupManager.OpenShop(ShopFocusType.Ruby);
	}
	
	private void EnableButton()
	{
		UIUtils.SetEnabled(transform, true);
		Collider collider = transform.GetComponent<Collider>();
		if(collider != null)
		{
			collider.enabled = true;
			
			// The collider's trigger flag follows its enabled flag in both EnableButton and
			// DisableButton.
			collider.isTrigger = true;
		}
	}
	
	private void DisableButton()
	{
		UIUtils.SetEnabled(transform, false);
		Collider collider = transform.GetComponent<Collider>();
		if(collider != null)
		{
			collider.enabled = false;
			
			collider.isTrigger = false;
		}
	}
}

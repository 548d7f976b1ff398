/*
 * Popup selling ad removal. ShowPopup makes a copy of the registered prefab, sets its close
 * callback and animates it in, or only logs a warning when no prefab is registered.
 */
using System;
using UnityEngine;

/// <summary>
/// Offers to remove the ads for good.
/// </summary>
public class NoAdsPopup : IngamePopup
{
	[Required]
	public BuyNoAdsButton buyNoAdsButton;

	protected override void ManualStart()
	{
		buyNoAdsButton.SetPopup(this);
	}

	public static bool PopupExists()
	{
		return PopupManager.PopupExists(typeof(NoAdsPopup));
	}

	public static void ShowPopup(Action onClose = null)
	{
		if (!PopupExists())
		{
			Debug.LogWarning("NoAdsPopup not found!");
			return;
		}
		NoAdsPopup popup = (NoAdsPopup)PrefabLibrary.GetPreloadedPopup(typeof(NoAdsPopup));
		popup.onClose = onClose;
		popup.StartAnimation();
	}
}

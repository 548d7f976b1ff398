/*
 * Key-request variant of the request popup: it checks for its own preloaded popup and runs the
 * base SetGift on it, returning early with a warning when none exists.
 */
using System.Collections.Generic;
using UnityEngine;

public class RequestKeyPopup : RequestGiftPopup
{
	public static void ShowPopup(GiftResponse giftResponse, List<GiftResponse> currentGifts, GiftType giftType, System.Action onClose = null)
	{
		if(giftType!=GiftType.UNLOCK)
			Debug.LogError("Wrong gift type!=GiftType.UNLOCK"+giftResponse);
		
		if(!PopupManager.PopupExists(typeof(RequestKeyPopup)))
		{
			Debug.LogWarning("RequestKeyPopup not found!");
			return;
		}
		RequestKeyPopup popup = (RequestKeyPopup)PrefabLibrary.GetPreloadedPopup(typeof(RequestKeyPopup));
		popup.SetGift(giftResponse, giftType, currentGifts);
		popup.onClose = onClose;
		popup.StartAnimation();
	}
}

/*
 * Key variant of the received-gift popup that reuses all of the base logic and only picks its own
 * preloaded popup. If no key popup exists, it logs a warning and opens the base gift popup with
 * the same arguments.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReceivedKeyPopup : ReceivedGiftPopup
{	
	public static bool PopupExists()
	{
		return PopupManager.PopupExists(typeof(ReceivedKeyPopup));
	}
	
	public static void ShowPopup(GiftResponse giftResponse, List<GiftResponse> currentGifts, GiftType giftType, System.Action onClose = null)
	{
		if(giftType!=GiftType.UNLOCK_ACCEPTED)
			Debug.LogError("Wrong gift type!=GiftType.UNLOCK_ACCEPTED"+giftResponse);
		
		if(PopupExists())
		{
			ReceivedKeyPopup popup = (ReceivedKeyPopup)PrefabLibrary.GetPreloadedPopup(typeof(ReceivedKeyPopup));
			popup.SetGift(giftResponse, currentGifts);
			popup.onClose = onClose;
			popup.StartAnimation();
		}
		else
		{
			Debug.LogWarning("No key received popup found!!!!");
			ReceivedGiftPopup.ShowPopup(giftResponse, currentGifts, giftType, onClose);
		}
	}
}

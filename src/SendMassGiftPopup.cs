/*
 * Opens the popup for sending gifts of one type to many friends, once Friends.CanRequest allows
 * that type. It stores the type and reloads the friend list before the animation starts. When
 * requests aren't allowed, it shows the timer or invite popup instead.
 */
using System;
using UnityEngine;

public class SendMassGiftPopup : MassPopupGeneral
{
	public static bool PopupExists()
	{
		return PopupManager.PopupExists(typeof(SendMassGiftPopup));
	}
	
	public static void ShowPopup(GiftType giftType=GiftType.LIFE, System.Action onClose = null)
	{
		bool canRequest = Friends.CanRequest(giftType);
		if(canRequest)
		{
			if (PopupManager.PopupExists(typeof(SendMassGiftPopup)))
			{
				var popup = (SendMassGiftPopup)PrefabLibrary.GetPreloadedPopup(typeof(SendMassGiftPopup));
                popup.giftType = giftType;
				popup.ReloadFriends();
				popup.onClose = onClose;
				popup.StartAnimation();
			}
			else
			{
				Debug.LogError("SendMassGiftPopup not found!");
			}
		}
		else if(Auth.CanGiftsBeSentInGeneral())
		{
			GiftNotSentTimerPopup.ShowPopup(onClose);
		}
		else
		{
			GiftNotSentInvitePopup.ShowPopup(onClose);
		}
	}
	
	
}

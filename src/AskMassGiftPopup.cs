using System;
using UnityEngine;

/// <summary>
/// Asks several friends at once for lives (GIFT). Without a friend to ask, the invite popup
/// shows; when all friends were asked lately, the timer popup.
/// </summary>
public class AskMassGiftPopup : MassPopupGeneral
{
	public static void ShowPopup(GiftType giftType = GiftType.GIFT, Action onClose = null)
	{
		Show(typeof(AskMassGiftPopup), giftType, onClose);
	}

	/// <summary>
	/// giftType is set before the friend list is loaded, which picks the friends for it.
	/// </summary>
	internal static void Show(Type type, GiftType giftType, Action onClose)
	{
		if (Friends.GetFriendsCount() == 0)
		{
			GiftNotSentInvitePopup.ShowPopup(onClose);
		}
		else if (!Friends.CanRequest(giftType))
		{
			GiftNotSentTimerPopup.ShowPopup(onClose);
		}
		else if (!PopupManager.PopupExists(type))
		{
			Debug.LogError(type + " not found!");
		}
		else
		{
			AskMassGiftPopup popup = (AskMassGiftPopup)PrefabLibrary.GetPreloadedPopup(type);
			popup.giftType = giftType;
			popup.ReloadFriends();
			popup.onClose = onClose;
			popup.StartAnimation();
		}
	}
}

/*
 * Opens a popup for sending a gift to one friend. When sending isn't possible right now, it opens
 * the timer popup instead, or the invite popup if gifts can't be sent at all. ManualStart wires
 * the send button to gift whichever friend SetFriendInfo last stored, closing the popup when
 * sending completes.
 */
using System.Collections.Generic;
using UnityEngine;

public class SendGiftPopup : IngamePopup
{
	public UISprite Loading;
	public UITexture PhotoTexture;
	public UILabel FriendNameLabel;
	public UIButton SendGiftButton;
	
	private FriendInfo friendInfo;
	
	public static void ShowPopup(FriendInfo friendInfo, System.Action onClose = null)
	{
		if(Auth.CanGiftsBeSentNow())
		{
			SendGiftPopup popup = (SendGiftPopup)PrefabLibrary.GetPreloadedPopup(typeof(SendGiftPopup));
			popup.SetFriendInfo(friendInfo);
			popup.onClose = onClose;
			popup.StartAnimation();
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
	
	protected override void ManualStart()
	{
		EventDelegate.Set(this.SendGiftButton.onClick, delegate() { Friends.SendGifts(new List<FriendInfo>(){friendInfo}, delegate(){ Close(); }); });
	}

	public void SetFriendInfo(FriendInfo newFriendInfo)
	{
		// A null friend is replaced by a placeholder so that the photo and name calls below still
		// have an object.
		if(newFriendInfo==null)
		{
			Debug.LogError("Sending gift to null?!");
			newFriendInfo = FriendInfo.GetUnknownUser(null);
		}
		
		friendInfo = newFriendInfo;
		friendInfo.GetPhoto(this.Loading.gameObject, this.PhotoTexture.gameObject);
		FriendNameLabel.text = friendInfo.GetFullName();
		if (SendGiftButton != null)
		{
			global::AutoFocusButton.Set(SendGiftButton.gameObject);
		}
	}
	
	/// <summary>
	/// Returns true, in line with the AutoFocusButton.Set call in SetFriendInfo.
	/// </summary>
	protected internal override bool AutofocusSetFromCode()
	{
		return true;
	}
}

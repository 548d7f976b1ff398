/*
 * Shows a friend's request for a life or key and lets the player accept or decline it. ShowPopup
 * returns early if no such popup exists; otherwise it calls SetGift, which records the main
 * request, collects other pending requests of the same type into friendGifts, and fills in the
 * name, photo and text. AcceptRequest and DeclineRequest then act on the main request and on each
 * collected request, removing each handled one from the mailbox before closing.
 */
using System.Collections.Generic;
using UnityEngine;

public class RequestGiftPopup : IngamePopup
{
	public UISprite Loading;
	public UITexture PhotoTexture;
	public UILabel FriendNameLabel;
	public UILabel PopupDescription;
	
	private FriendInfo friendInfo;
	private GiftResponse giftResponse;
	private int giftsFromOtherFriends;
	private List<GiftResponse> friendGifts = new List<GiftResponse>();
	
	public static void ShowPopup(GiftResponse giftResponse, List<GiftResponse> currentGifts, GiftType giftType, System.Action onClose = null)
	{
		if(giftType!=GiftType.GIFT)
			Debug.LogError("Wrong gift type!=GiftType.GIFT"+giftResponse);
		
		// Without the popup, the request is left unhandled and onClose is neither stored nor
		// called.
		if(!PopupManager.PopupExists(typeof(RequestGiftPopup)))
		{
			Debug.LogWarning("RequestGiftPopup not found!");
			return;
		}
		RequestGiftPopup popup = (RequestGiftPopup)PrefabLibrary.GetPreloadedPopup(typeof(RequestGiftPopup));
		popup.SetGift(giftResponse, giftType, currentGifts);
		popup.onClose = onClose;
		popup.StartAnimation();
	}
	
	private void SetFriendInfo(FriendInfo newFriendInfo)
	{
		friendInfo = newFriendInfo;
		friendInfo.GetPhoto(this.Loading.gameObject, this.PhotoTexture.gameObject);
		FriendNameLabel.text = friendInfo.GetFullName();
	}
	
	public void AcceptRequest()
	{
		Debug.Log("Sending gift!");
		if(giftsFromOtherFriends>0)
		{
			Debug.Log("Gifts accepting to:"+giftsFromOtherFriends);
			// Each collected request is accepted separately with its own id. A request whose
			// sender can't be resolved is logged and stays in the mailbox.
			foreach(GiftResponse giftResponse in friendGifts)
			{
				FriendInfo friendInfo = Friends.GetFriendInfo(giftResponse.uid);
				if(friendInfo!=null)
				{
					Friends.AcceptGiftRequest(new List<FriendInfo>(){friendInfo}, giftResponse.id);
					The.progress.mailbox.RemoveByGiftResponse(giftResponse);
				}
				else
				{
					Debug.LogError("FriendInfo is null, while mass accepting!");
				}
			}
			// The main request is handled after the collected ones.
			Friends.AcceptGiftRequest(new List<FriendInfo>(){this.friendInfo}, this.giftResponse.id);
			The.progress.mailbox.RemoveByGiftResponse(this.giftResponse);
		}
		else
		{
			Friends.AcceptGiftRequest(new List<FriendInfo>(){friendInfo}, giftResponse.id);
			The.progress.mailbox.RemoveByGiftResponse(giftResponse);
		}
		Close();
	}
	
	/// <summary>
	/// Mirrors AcceptRequest, rejecting instead of accepting, in the same order.
	/// </summary>
	public void DeclineRequest()
	{
		Debug.Log("Not sending gift!");
		if(giftsFromOtherFriends>0)
		{
			Debug.Log("Gifts declining to:"+giftsFromOtherFriends);
			foreach(GiftResponse giftResponse in friendGifts)
			{
				FriendInfo friendInfo = Friends.GetFriendInfo(giftResponse.uid);
				if(friendInfo!=null)
				{
					Friends.RejectGiftRequest(new List<FriendInfo>(){friendInfo}, giftResponse.id);
					The.progress.mailbox.RemoveByGiftResponse(giftResponse);
				}
				else
				{
					Debug.LogError("FriendInfo is null, while mass declining!");
				}
			}
			Friends.RejectGiftRequest(new List<FriendInfo>(){this.friendInfo}, this.giftResponse.id);
			The.progress.mailbox.RemoveByGiftResponse(this.giftResponse);
		}
		else
		{
			Friends.RejectGiftRequest(new List<FriendInfo>(){friendInfo}, giftResponse.id);
			The.progress.mailbox.RemoveByGiftResponse(giftResponse);
		}
		Close();
	}
	
	internal void SetGift(GiftResponse newGiftResponse, GiftType giftType, List<GiftResponse> currentGifts)
	{
		giftResponse = newGiftResponse;
		string friendId = string.Empty;
		if(giftResponse!=null && giftResponse.uid!=null)
		{
			friendId = giftResponse.uid;
		}
		
		giftsFromOtherFriends = 0;
		friendGifts.Clear();
		
		// Whole gift entries are stored, not friends, so each can be answered later with its own
		// id.
		foreach(GiftResponse gift in currentGifts)
		{
			if(gift.id!=giftResponse.id && gift.type==giftResponse.type)
			{
				giftsFromOtherFriends++;
				friendGifts.Add(gift);
			}
		}
		
		Debug.Log("Total same type gifts found:"+giftsFromOtherFriends);
		
		if(Friends.FriendExists(friendId))
		{
			FriendInfo info = Friends.GetFriendInfo(friendId);
			SetFriendInfo(info);
		}
		else
		{
			SetFriendInfo(FriendInfo.GetUnknownUser(friendId));
			Debug.Log("Got gift request from unknown friend: "+friendId);
			Debug.Log("Total friends: "+Friends.GetFriendsCount());
		}
		
		string descrText = Localization.Get("SendLifeMassRequestDescr");
		string alternativeDescrText = Localization.Get("SendLifeRequestDescr");
		
		// Key requests switch to key wording; any other type uses the life strings.
		if(giftResponse.type==GiftType.UNLOCK)
		{
			descrText = Localization.Get("SendKeyMassRequestDescr");
			alternativeDescrText = Localization.Get("SendKeyRequestDescr");
		}
		
		// The mass text takes the friend's name and the count of other requests, so 3 others put 3
		// in {1}. With no others, a fixed single-request text is used.
		if(giftsFromOtherFriends>0)
		{
			PopupDescription.text = string.Format(descrText, friendInfo.GetFullName(), giftsFromOtherFriends);
		}
		else
		{
			PopupDescription.text = alternativeDescrText;
		}
	}
}

/*
 * Shows a popup for lives or keys received from a friend and offers to send gifts back. The static
 * ShowPopup fetches the preloaded popup, calls SetGift, stores onClose and starts the animation.
 * SetGift first counts other pending gifts of the same type into giftsFromOtherFriends and
 * friendInfos. It then calls SetFriendInfo, which reads those fields to choose the title text and
 * the list of friends to gift back, and finally writes the description line.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReceivedGiftPopup : IngamePopup
{
	public UISprite Loading;
	public UITexture PhotoTexture;
	public UILabel FriendNameLabel;
	public UILabel FriendSurenameLabel;
	public UILabel FriendFullNameLabel;
	public UILabel PopupName;
	public UILabel PopupDescr;
	public UIButton GiftBackButton;
	
	private FriendInfo friendInfo;
	private int giftsFromOtherFriends;
	private GiftResponse giftResponse;
	private List<FriendInfo> friendInfos = new List<FriendInfo>();
	
	public static void ShowPopup(GiftResponse giftResponse, List<GiftResponse> currentGifts, GiftType giftType, System.Action onClose = null)
	{
		// A mismatched type only logs an error, and the popup still opens.
		if(giftType!=GiftType.LIFE)
			Debug.LogError("Wrong gift type!=GiftType.LIFE"+giftResponse);
		
		ReceivedGiftPopup popup = (ReceivedGiftPopup)PrefabLibrary.GetPreloadedPopup(typeof(ReceivedGiftPopup));
		popup.SetGift(giftResponse, currentGifts);
		popup.onClose = onClose;
		popup.StartAnimation();
	}
	
	public void SetFriendInfo(FriendInfo newFriendInfo)
	{
		friendInfo = newFriendInfo;
		// Starts loading the friend's photo, passing the Loading sprite along with the texture
		// object.
		friendInfo.GetPhoto(this.Loading.gameObject, this.PhotoTexture.gameObject);
		if(FriendNameLabel!=null)
		{
			FriendNameLabel.text = friendInfo.GetName();
		}
		if(FriendSurenameLabel!=null)
		{
			FriendSurenameLabel.text = friendInfo.GetLastName();
		}
		if(FriendFullNameLabel!=null)
		{
			FriendFullNameLabel.text = friendInfo.GetFullName();
		}
		
		string additionalText = Localization.Get("ReceivedGiftFromAdditional");
		string singleText = Localization.Get("ReceivedGiftFrom");
		
		// Keys get their own title strings, and every other type keeps the life wording.
		if(giftResponse.type==GiftType.UNLOCK_ACCEPTED)
		{
			additionalText = Localization.Get("ReceivedKeyFromAdditional");
			singleText = Localization.Get("ReceivedKeyFrom");
		}
		
		// When other friends also sent gifts, their count fills the second format argument; for
		// example, two other gifts put 2 in {1}.
		if(giftsFromOtherFriends>0)
		{
			PopupName.text = string.Format(additionalText, friendInfo.GetFullName(), giftsFromOtherFriends);
		}
		else
		{
			PopupName.text = string.Format(singleText, friendInfo.GetFullName());
		}
		
		// If gifts can be sent now, the gift-back button replaces the close button; otherwise only
		// the close button is shown.
		if(Auth.CanGiftsBeSentNow())
		{
			NGUITools.SetActiveSelf(this.CloseButton.gameObject, false);
			NGUITools.SetActiveSelf(GiftBackButton.gameObject, true);
			EventDelegate.Set(GiftBackButton.onClick, delegate()
			{
				SlowHide(false);
				// Gifts go back only to this friend unless other senders were resolved into
				// friendInfos, in which case that list is sent instead; Close runs from the send
				// callback.
				if(giftsFromOtherFriends==0 || friendInfos==null || friendInfos.Count==0)
				{
					Friends.SendGifts(new List<FriendInfo>(){friendInfo}, delegate(){ Close(); });
				}
				else
				{
					Friends.SendGifts(friendInfos, delegate(){ Close(); });
				}
			});
		}
		else
		{
			NGUITools.SetActiveSelf(this.CloseButton.gameObject, true);
			NGUITools.SetActiveSelf(GiftBackButton.gameObject, false);
		}
	}
	
	public void SetGift(GiftResponse newGiftResponse, List<GiftResponse> currentGifts)
	{
		giftResponse = newGiftResponse;
		string friendId = string.Empty;
		if(giftResponse!=null && giftResponse.uid!=null)
		{
			friendId = giftResponse.uid;
		}
		
		// These are reset because the same popup instance is reused between shows.
		giftsFromOtherFriends = 0;
		friendInfos.Clear();
		
		foreach(GiftResponse gift in currentGifts)
		{
			// A gift counts when its id differs and its type matches, even if its sender can't be
			// resolved. Only resolved senders enter friendInfos, so the count can be larger than
			// the list.
			if(gift.id!=giftResponse.id && gift.type==giftResponse.type)
			{
				giftsFromOtherFriends++;
				FriendInfo otherFriend = Friends.GetFriendInfo(gift.uid);
				if(otherFriend!=null)
				{
					friendInfos.Add(otherFriend);
				}
				else
				{
					Debug.LogError("FriendInfo is null for gift: "+gift.uid+", while adding predefined friends in mass send list!");
					Debug.Log(gift);
				}
			}
		}
		
		// A sender who is not in the friend list gets a placeholder from GetUnknownUser.
		if(Friends.FriendExists(friendId))
		{
			FriendInfo info = Friends.GetFriendInfo(friendId);
			SetFriendInfo(info);
		}
		else
		{
			SetFriendInfo(FriendInfo.GetUnknownUser(friendId));
			Debug.Log("Got gift from unknown friend: "+friendId);
			Debug.Log("Total friends: "+Friends.GetFriendsCount());
		}
		
		Debug.Log(giftResponse.type);
		
		if(giftResponse.type==GiftType.LIFE)
		{
			string descrText = string.Empty;
			if(!Wealth.IsLivesFull(false))
			{
				// The amount shown includes this gift, so with 2 other gifts the argument becomes
				// "3 [life]".
				descrText = string.Format(Localization.Get("ReceivedGiftDescr"), giftsFromOtherFriends + 1 + " [life]");
			}
			else
			{
				descrText = Localization.Get("ReceivedGiftsMaxDescr");
			}
			PopupDescr.text = descrText;
		}
		else
		{
			string descrText;
			// For keys, the text depends on whether any keys remain at the furthest unlocked
			// level.
			CampaignLevelIndex maxLevel = ProgressLogic.GetMaxUnlockedLevelAndCampaign();
			if(ProgressLogic.GetRemainingKeys(maxLevel.campaign, maxLevel.levelIndex)>0)
			{
				descrText = string.Format(Localization.Get("ReceivedKeysDescr"), giftsFromOtherFriends + 1 + " [key]");
			}
			else
			{
				descrText = Localization.Get("ReceivedKeysMaxDescr");
			}
			PopupDescr.text = descrText;
		}
	}
}

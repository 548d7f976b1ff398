/*
 * Payment service that grants purchases locally and logs in with GlobalSetup.deviceID. Init runs
 * the base Init and then Auth, which either sends a DeviceAuthRequest under the ANDROID partner
 * or, when auth is disabled, calls OnAuthorized directly. OnAuthorized then marks both auth and
 * saves ready. Friends arrive as a JSON string in SyncFriends and are forwarded to the server.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

class CheatsPaymentService : StandalonePaymentService 
{
	public CheatsPaymentService() : base() {}

	#region implemented abstract members of PaymentService

	public override AuthRequest GetAuthRequest()
	{
		return new DeviceAuthRequest(GlobalSetup.deviceID, "ANDROID", string.Empty);
	}

	public override void Auth(string userID)
	{
        if (global::Auth.IsAuthEnabled())
        {
		    StartCoroutine(RequestAuthCoroutine(GetAuthRequest()));
        }
        else
        {
            // With auth disabled no server round trip happens, so readiness is signalled right
            // here.
            OnAuthorized();
        }
    }

	public override void OnAuthorized()
	{
		base.OnAuthorized();
		global::Auth.SetReady();
        Integration.OnAuthorizationSuccessSaveReady();
	}

	#endregion

	public override void ParseParams(string userid = "")
	{
	}

	public override void InviteFriends(List<FriendInfo> friendList)
	{
		Debug.Log("Inviting friends:" + GetPartnerName());
	}

	public override string GetPartnerName()
	{
		return "DUA";
	}

	public override void OverwriteUserId(string userid)
	{
	}

	public override void Init(string userid)
	{
        base.Init(userid);
		Auth(userid);
	}

	/// <summary>
	/// Every kind calls Payments.PurchaseMade directly, with no store step. For premium_account and
	/// no_ads the values are 1 and 1. Other kinds pass the RUBIES balance plus the item value, then
	/// the item value, so 100 rubies and an item worth 50 give 150 and 50.
	/// </summary>
	public override void Purchase(PurchaseKind type)
	{
		switch (type)
		{
			case PurchaseKind.premium_account:
				Payments.PurchaseMade(type, 1, 1, string.Empty, string.Empty, string.Empty);
				break;
			case PurchaseKind.no_ads:
				Payments.PurchaseMade(type, 1, 1, string.Empty, string.Empty, string.Empty);
				break;
			default:
				Payments.PurchaseMade(type, Wealth.Get(WealthType.RUBIES) + Payments.GetItemValue(type), Payments.GetItemValue(type), string.Empty, string.Empty, string.Empty);
				break;
		}
	}

	public override void OnFirstRun()
	{
	}

	public override void SyncFriends(string syncData)
	{
		// A null or empty string, or the TestVKFriends value, returns before parsing. An empty
		// JSON array also sends nothing.
		if (string.IsNullOrEmpty(syncData) || syncData == "TestVKFriends")
		{
			return;
		}
		JSONArray friends = JSONArray.Parse(syncData);
		if (friends.Length > 0)
		{
			List<SyncFriend> syncFriendsList = new List<SyncFriend>();
			foreach (JSONValue friend in friends)
			{
				SyncFriend syncFriend = SyncFriend.Deserialize(friend.ToString());
				syncFriendsList.Add(syncFriend);
			}

			// Each parsed friend is rebuilt as a new SyncFriend with a null texture before it is
			// sent. The failure callback below ignores errors.
			var newList = new List<AbstractRequest>();
			foreach (var syncFriend in syncFriendsList)
			{
				newList.Add(new SyncFriend(syncFriend.uid, syncFriend.name, syncFriend.photo, syncFriend.lastName, (Texture2D)null));
			}

			Server.SendPostRequestArray(SyncFriendsRequest.CreateSyncFriendsRequest(null),
				newList,
				(WWWRequest request) =>
			{
				GetFriendsResponse response = WWWRequestEncoder.DecodeResponse<GetFriendsResponse>(request, GetFriendsResponse.Deserialize);
				Friends.UpdateFriends(response != null ? response.friends : null);
			},
				(WWWRequest request) =>
			{
			}
			);
		}
	}

    public override string GetClientId()
    {
        return GlobalSetup.deviceID;
    }

    public override Language GetDefaultLanguage()
    {
        return Language.English;
    }

    public override bool EnabledLeaderboards() {
		return true;
	}
}

/*
 * A Xiaomi payment service that talks to a Java adapter class through static calls. Authorization
 * is simulated on a 0.1 second timer. Purchases are started in Java and confirmed when the adapter
 * calls OnPurchase with the product code. OnFriendsReceived turns a friends JSON payload into a
 * server sync.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System;

/**
 * This class represents implementation of Xiaomi purchase system.
 */
internal class XiaomiPaymentService : StandalonePaymentService
{
	// Name of java class, whice will be used by sdk api
	private const string SDK_JAVA_CLASS = "com.dalderio.xiaomi.XiaomiAdapter";

	override public AuthRequest GetAuthRequest()
	{
		return null;
	}

	override public void Auth(string userID)
	{
		StartCoroutine(FakeAuth());
	}

	override public void Init(string userid)
	{
		base.Init(userid);
		Auth(userid);
	}

	public void OnFriendsReceived (string friendsJson)
	{
		Debug.Log("Friends received:" + friendsJson);

		Hashtable infos = (Hashtable)JSON.JsonDecode(friendsJson);

		List<AbstractRequest> friends = new List<AbstractRequest>();
		// Expects an "app_friends" array of objects with user_id, nickname and profile_image_url;
		// if the key is missing, the loop throws.
		ArrayList friendsArray = (ArrayList)infos["app_friends"];
		foreach (Hashtable itemData in friendsArray)
		{
			friends.Add(new SyncFriend(
				(string)itemData["user_id"],
			    (string)itemData["nickname"],
				(string)itemData["profile_image_url"],
				string.Empty
				));
		}
		Debug.Log("Will sync " + friends.Count + " friends");
		// On success the friend list is replaced from the server response, or with null if the
		// response cannot be decoded.
		Server.SendPostRequestArray(SyncFriendsRequest.CreateSyncFriendsRequest(null), friends,
		    request => {
				Debug.Log("Sync my friends done");
				var response = WWWRequestEncoder.DecodeResponse<GetFriendsResponse>(request, GetFriendsResponse.Deserialize);
				Friends.UpdateFriends(response != null ? response.friends : null);
			},
			request => {
				Debug.Log("SyncFriendsRequest Failed");
			});

		// Without a current Auth session, the parsed friends are also applied locally right away,
		// without waiting for the server.
		if (global::Auth.currentAuth == null)
		{
			List<FriendInfo> friendInfos = new List<FriendInfo>();
			foreach (var friend in friends)
			{
				SyncFriend sfriend = friend as SyncFriend;
				FriendInfo remoteInfo = new FriendInfo();
				remoteInfo.uid = sfriend.uid;
				remoteInfo.name = sfriend.name;
				remoteInfo.lastName = sfriend.lastName;
				remoteInfo.photo = sfriend.photo;
				friendInfos.Add(remoteInfo);
			}
			Friends.UpdateFriends(friendInfos);
		}
	}

	private void OnQuit(string tmp)
	{
		Application.Quit();
	}

	private static void CallSdkApi(string apiName, params object[] args)
	{
		Debug.Log("Unity3D " + apiName + " calling...");
		using (AndroidJavaClass jc = new AndroidJavaClass(SDK_JAVA_CLASS))
		{
			jc.CallStatic(apiName, args);
		}
	}

	private IEnumerator FakeAuth()
	{
		yield return new WaitForSeconds(0.1f);
		global::Auth.SetReady();
		Integration.OnAuthorizationSuccessSaveReady();
		// Same order as other authorization successes: Auth ready, save-ready notice, then
		// OnAuthorized.
		OnAuthorized();
	}

	public override void InviteFriends(List<FriendInfo> friendList)
	{
		Debug.Log("Inviting friends:" + GetPartnerName());
	}

	public override string GetPartnerName()
	{
		return "xiaomi";
	}

	public override void OverwriteUserId(string userid)
	{}

    /**
     * This method initiates purchase process in android.
     * If everything was OK, OnPurchase callback will be called.
     */
	public override void Purchase(PurchaseKind type)
	{
		// A string[] is accepted as the params object[] itself, so Java receives the product name
		// as a single argument.
		CallSdkApi("purchase", new string[] {type.ToString()});
	}

	/** Callback after success purchase. */
	public void OnPurchase(string productCode)
	{
		Debug.Log("Purchase OK: " + productCode);
		// The product code must be a PurchaseKind name; otherwise Enum.Parse throws and nothing is
		// credited.
		PurchaseKind kind = (PurchaseKind)Enum.Parse(typeof(PurchaseKind), productCode);
		Payments.PurchaseMade(kind, 0, Payments.GetItemValue(kind), string.Empty, string.Empty, string.Empty);
	}

	override public void OnFirstRun()
	{}

    override public void SyncFriends(string syncData)
    {

    }

	public override Language GetDefaultLanguage()
	{
		return Language.Chinese;
	}

	public override string GetClientId()
	{
		// The client id is the device identifier, not the Xiaomi uid.
		return DeviceUniqueIdentifier.Get();
	}

	public override void ParseParams(string userid = "")
	{ }
}

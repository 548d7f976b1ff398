/*
 * A payment service with no store: authorization completes on a short timer, purchases, invites
 * and friend sync do nothing, and prices are shown in rubies through a localized template.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class NopayPaymentService : StandalonePaymentService
{
	void OnApplicationQuit()
	{
	}

	override public AuthRequest GetAuthRequest()
	{
		return null;
	}

	override public void Auth(string userID)
	{
		// The coroutine delays success by 0.1 seconds, then marks Auth ready, sends the save-ready
		// notice and calls OnAuthorized, in that order.
		StartCoroutine(FakeAuth());
	}

	private IEnumerator FakeAuth()
	{
		yield return new WaitForSeconds(0.1f);
		global::Auth.SetReady();
		Integration.OnAuthorizationSuccessSaveReady();
		OnAuthorized();
	}

	override public void InviteFriends(List<FriendInfo> friendList)
	{
		Debug.Log("Inviting friends:" + GetPartnerName());
	}

	override public void ParseParams(string userid = "")
	{
	}

	override public string GetPartnerName()
	{
		return "NOPAY";
	}

	override public void OverwriteUserId(string userid)
	{}

	override public void Init(string userid)
	{
		base.Init(userid);
		Auth(userid);
	}


	public override void Purchase(PurchaseKind type)
	{
	}

	override public void OnFirstRun()
	{
		// A fresh install starts with five lives.
		Wealth.Set(WealthType.LIVES, 5);
	}

    override public void SyncFriends(string syncData)
    {

    }

	override public string GetClientId()
	{
		return GlobalSetup.deviceID;
	}

	public override void OnAuthorized()
	{
		base.OnAuthorized();
	}

	public override Language GetDefaultLanguage()
	{
		return Language.English;
	}

	public override string GetItemPrice(PurchaseKind type)
	{
		// The price float followed by " [ruby]" fills the template's first placeholder.
		return string.Format( Localization.Get("no_item_name_template"), Payments.GetItemPriceFloat(type) + " [ruby]");
	}
}

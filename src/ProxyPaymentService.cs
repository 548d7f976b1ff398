/*
 * A payment service that forwards each overridden member to another AbstractPaymentService, set
 * through SetPaymentService. The wrapped service must be set before any forwarded call, since each
 * one dereferences it. OnAuthorized also syncs the login buttons after forwarding. Members not
 * overridden here, such as Init, run the inherited implementation on the proxy itself rather than
 * on the wrapped service.
 */
using System;
using System.Collections.Generic;

public class ProxyPaymentService : AbstractPaymentService
{
    #region Fields

    /// <summary>
    /// The wrapped target, which stays null until SetPaymentService is called.
    /// </summary>
    protected AbstractPaymentService paymentService;

    #endregion

    public ProxyPaymentService()
    {
    }

    /// <summary>
    /// Replaces the target outright, so later calls go to the new service; passing null makes them
    /// throw NullReferenceException.
    /// </summary>
    public void SetPaymentService(AbstractPaymentService paymentService)
    {
        this.paymentService = paymentService;
    }

    public override void ProcessGift(GiftResponse giftResponse)
    {
        this.paymentService.ProcessGift(giftResponse);
    }


    public override AuthRequest GetAuthRequest()
    {
        return this.paymentService.GetAuthRequest();
    }

    public override void Auth(string userID)
    {
        this.paymentService.Auth(userID);
    }


    public override void Purchase(PurchaseKind type)
    {
        this.paymentService.Purchase(type);
    }

    public override void OnFirstRun()
    {
        this.paymentService.OnFirstRun();
    }

    public override void SyncFriends(string syncData)
    {
        this.paymentService.SyncFriends(syncData);
    }

    public override string GetClientId()
    {
        return this.paymentService.GetClientId();
    }

    public override void OnWealthChanged(WealthType type, int newValue, int delta, TransactionType txType, DateTime updateTime)
    {
        this.paymentService.OnWealthChanged(type, newValue, delta, txType, updateTime);
    }


    public override void ParseParams(string userid = "")
    {
        this.paymentService.ParseParams(userid);
    }

    public override void IncomeTimerEnded(WealthType wealthType)
    {
        this.paymentService.IncomeTimerEnded(wealthType);
    }

    public override void CallStreamPublish(ShareObject shareObject, bool automatic)
    {
        this.paymentService.CallStreamPublish(shareObject, automatic);
    }

    public override string GetItemPrice(PurchaseKind type)
    {
        return this.paymentService.GetItemPrice(type);
    }

    public override string GetItemPriceLocalized(PurchaseKind kind)
    {
        return paymentService.GetItemPriceLocalized(kind);
    }

    public override void OnAuthorized()
    {
        this.paymentService.OnAuthorized();
        // The login buttons are synced only after the wrapped service has handled authorization.
        IntegrationCallbacks.SyncAllLoginButtons();
    }

    public override Language GetDefaultLanguage()
    {
        return paymentService.GetDefaultLanguage();
    }

    public override string GetPartnerName()
    {
        return this.paymentService.GetPartnerName();
    }

    public override void OverwriteUserId(string userid)
    {
        this.paymentService.OverwriteUserId(userid);
    }

    public override void InviteFriends(List<FriendInfo> friendList)
    {
        this.paymentService.InviteFriends(friendList);
    }

    public override void NotifyWhenLivesFull(bool onlyWhenEmpty)
    {
        this.paymentService.NotifyWhenLivesFull(onlyWhenEmpty);
    }
}

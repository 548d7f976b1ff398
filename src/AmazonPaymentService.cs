using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Amazon store service. It signs in with the "AMAZON" partner and the Amazon player's id, and offers
/// no partner logins or invites.
/// </summary>
class AmazonPaymentService : ProxyPaymentService
{
    private bool isServiceReady;

    public AmazonPaymentService()
        : base()
    {
    }

    #region implemented abstract members of PaymentService

    public override void Init(string userid)
    {
        base.Init(userid);
        Debug.Log("Initializing amazon payments...");
        AmazonPlugin.Authenticate(AuthenticationCallback);
    }

    public override bool CanLoginWith(PartnerKind kind)
    {
        return false;
    }

    public override bool CanLoginWithFacebook()
    {
        return false;
    }

    private void AuthenticationCallback(bool authenticated)
    {
        if (authenticated)
        {
            // The server auth request takes the Amazon player's id from GetAuthRequest.
            Auth(string.Empty);
        }
        else
        {
            Debug.Log("Not authenticated by amazon");
            this.DeactivateIntegration();
        }
    }

    /// <summary>
    /// Restore the wrapped service as the global one before destroying this component, so
    /// The.paymentService never refers to a removed integration. The login buttons are refreshed
    /// afterwards so they read the fallback. The restored store is started, so the game goes on with it.
    /// </summary>
    private void DeactivateIntegration()
    {
        The.paymentService = this.paymentService;
        The.paymentService.Init(string.Empty);
        UnityEngine.Object.Destroy(this);
        IntegrationCallbacks.SyncAllLoginButtons();
    }

    public override void OnAuthorized()
    {
        base.OnAuthorized();
        OnlineSaves.InitSystemCoroutine();

        var authInfo = new AuthorizationInfo(string.Empty, "AMAZON");
        // Any non-empty stored auth info counts as a prior login.
        this.SetAuthorizationInfo(authInfo.Serialize());
        // The wrapped store starts once this login is stored, so it skips its own ad-id sign-in.
        this.paymentService.Init(string.Empty);
        AmazonPlugin.RequestFriends(FriendsReceivedCallback);
    }

    protected void SetAuthorizationInfo(string data)
    {
        // Saved at once so the login state survives the app being killed.
        Prefs.SetString(PrefsKind.auth_info, data);
        Prefs.Save();
    }

    private void FriendsReceivedCallback(bool b)
    {
        List<AbstractRequest> syncFriendsList = new List<AbstractRequest>();
        // The request carries an empty friend list. The decoded friends replace the local list,
        // and null is passed when decoding fails.
        Server.SendPostRequestArray(SyncFriendsRequest.CreateSyncFriendsRequest(null),
            syncFriendsList,
            (WWWRequest request) =>
            {
                Debug.Log("Sync my friends done: " + request.www.ResponseText());
                GetFriendsResponse response = WWWRequestEncoder.DecodeResponse<GetFriendsResponse>(request, GetFriendsResponse.Deserialize);
                Friends.UpdateFriends(response != null ? response.friends : null);
            },
            (WWWRequest request) =>
            {
                Debug.Log("SyncFriendsRequest Failed");
            }
        );
    }

    public override AuthRequest GetAuthRequest()
    {
        return new DeviceAuthRequest(AmazonPlugin.PlayerId, "AMAZON", string.Empty);
    }

    public override void Auth(string userID)
    {
        StartCoroutine(RequestAuthCoroutine(GetAuthRequest()));
    }

    #endregion

    public override void InviteFriends(List<FriendInfo> friendList)
    {
    }

    public override bool CanInvite(string uid)
    {
        return false;
    }

    public override string GetPartnerName()
    {
        return "AMAZON";
    }

    public override void SyncFriends(string syncData)
    {
    }

    public override string GetClientId()
    {
        return string.Empty;
    }
}

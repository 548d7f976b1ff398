/*
 * Base behaviour for a partner-specific payment and social integration: subclasses supply
 * identity, purchases and friends, while the shared code builds the ruby pack lists from the
 * partner price table, runs the login handshake and polls the server afterwards. Init must run
 * before the pack lists are read, because both arrays stay null until InitRubiesForSell fills
 * them. RequestAuthCoroutine posts the auth request and stores the returned token in the global
 * Auth state. It then calls OnAuthorized and starts PingCoroutine; on failure it classifies the
 * server error or retries once a minute. Most other virtual members return defaults or read flags
 * from the current partner config.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public abstract class AbstractPaymentService :  MonoBehaviour
{
    /// <summary>
    /// Ruby packs shown in the shop: price entries not marked hidden, leaving out the subscription,
    /// premium and no-ads kinds. Null until InitRubiesForSell runs.
    /// </summary>
    private PurchaseKind[] rubiesForSell;
    /// <summary>
    /// Built with the same filter as rubiesForSell but keeps hidden packs, so it holds every shop
    /// pack plus the hidden ones.
    /// </summary>
    private PurchaseKind[] allRubies;

    /// <summary>
    /// Returned as-is by GetClientName; starts empty and is not filled anywhere in this class.
    /// </summary>
    internal string playerName = string.Empty;

    protected AbstractPaymentService()
    {

    }

    public virtual PartnerKind GetCurrentPartnerKind()
    {
        return The.partnerSetup.partner;
    }

    public virtual void Init(string userid)
    {
        // The base Init ignores userid. An override must still reach InitRubiesForSell, or both
        // pack accessors keep returning null.
        InitRubiesForSell();
    }

    public virtual void Logout()
    {
        Debug.Log("Logout from current social integration in Abstract service");   
    }

    public virtual bool CanPlay()
    {
        return true;
    }

    public virtual List<FriendInfo> GetInvitableFriends()
    {
        // Null, not an empty list, is the base answer, so callers must check for null.
        return null;
    }

    public virtual bool CanInvite(string uid)
    {
        return true;
    }
        
    /// <summary>
    /// Walks the partner price table once. For example, prices {small, big (hidden), no_ads} give
    /// allRubies [small, big] and rubiesForSell [small]. Order follows the dictionary's
    /// enumeration, and calling again rebuilds both arrays from scratch.
    /// </summary>
    internal void InitRubiesForSell()
    {
        List<PurchaseKind> rubiesForSell = new List<PurchaseKind>();      
        List<PurchaseKind> forAll = new List<PurchaseKind>(); 
        foreach (var entry in The.partnerSetup.currentPartnerConfig.prices) {
            if (entry.Key != PurchaseKind.premium_account_subscription 
                && entry.Key != PurchaseKind.premium_account 
                && entry.Key != PurchaseKind.no_ads) {                
                forAll.Add(entry.Key);

                if (entry.Value.hidden == false) {
                    rubiesForSell.Add(entry.Key);
                }
            }
        }

        this.rubiesForSell = rubiesForSell.ToArray();
        this.allRubies = forAll.ToArray();
    }

    public virtual string GetPartnerUrl()
    {
        return LanguageUtils.GetFullUrlWithLanguage();
    }

    public virtual string GetItemPriceLocalized(PurchaseKind kind)
    {        
        return GetItemPrice(kind);
    }

    public virtual string GetCurrencySymbol()
    {
        // Unicode escape for the euro sign, returned unless a subclass reports another currency.
        return "\u20AC";
    }

    /// <summary>
    /// Runs as a coroutine on this component and waits 0.1 s before posting. A null encoded request
    /// means nothing can be sent, so waiting code is released through Auth.SetReady and the
    /// coroutine ends.
    /// </summary>
    public IEnumerator RequestAuthCoroutine(AuthRequest request)
    {
        
        Debug.Log("RequestAuthCoroutine: "  + this.GetType());
        yield return new WaitForSeconds(0.1f);
        WWWRequest req = WWWRequestEncoder.EncodeRequestWWWPost(request);
        if (req == null) {
            global::Auth.SetReady();
            Debug.Log("Auth = null, Auth.SetReady() is true");
            yield break;
        }
        Debug.Log("Auth was not null, continuing RequestAuthCoroutine");
        yield return StartCoroutine(req.WaitForResponse());

        LoginToken loginToken = null;

        // A transport exception and a failed decode both leave loginToken null. That sends control
        // into the retry loop below, unless the error handler stops the coroutine first.
        try {
            if (req.exception != null) {
                throw new Exception("Connection problems: " + req.exception);
            }
            loginToken = WWWRequestEncoder.DecodeResponse<LoginToken>(req, LoginToken.Deserialize);
        }
        catch (ErrorException ex) {                
            Debug.LogWarning(Time.time + ": Error" + ex);
            StatisticCollector.Error(LogType.Error, ex.error, "RequestAuthCoroutine", true);
            // True means the error is final and the coroutine ends. False, returned only for a
            // wrong signature, falls through to SetReady and then to the retry loop.
            if (RequestAuthCoroutineCheckError(request, ex)) {
                yield break;
            }
            global::Auth.SetReady();
        }
        catch (Exception e) {
            Debug.LogError("Error while connecting:" + e);
            // Any other exception, such as the connection failure thrown above, turns the global
            // fallback flag off before the retries start.
            HTTP.Request.wwwGlobalFallback = false;
        }

        // The token becomes the current auth and login data before any listener runs, because
        // OnConnectedToServer, OnAuthorized and the ping all expect an authenticated session.
        if (loginToken != null) {
            global::Auth.currentAuth = new AuthData(loginToken.loginToken);
            global::Auth.loginData = new LoginData(loginToken);


            if (AllLevels.instance != null) {
                AllLevels.instance.OnConnectedToServer();
            }
            // This flag is set only by an earlier run that hit LoginCredentialsWrong and stopped.
            // On the next successful login it is cleared and that failure is reported once, in
            // place of the save-ready event.
            if (loginCredintialsWrong) {
                loginCredintialsWrong = false;
                IntegrationCallbacks.OnLoginFailed("LoginCredentialsWrong");
            } else {
                Integration.OnAuthorizationSuccessSaveReady();
            }
            OnAuthorized();
            // Started by name, so renaming PingCoroutine silently stops the polling.
            StartCoroutine("PingCoroutine");
            FCMBridge.Register();			
            Integration.instance.ProcessSpecialEvents();

            if (The.progress != null) {
                Debug.Log("Migrate stars from OnAuthorized()");
                The.progress.MigrateStars();
            }
        } else {
            // When offline, SetReady is called at once so anything waiting on auth is not held
            // through the retry delay.
            if (Application.internetReachability == NetworkReachability.NotReachable) {
                global::Auth.SetReady();
            }

            yield return new WaitForSeconds(1);
            // Retries without end, re-encoding and re-sending the request every 60 s and calling
            // SetReady after each failed try. The first token that decodes runs the success steps
            // above, without the credentials-flag check and the save-ready callback, and ends the
            // coroutine.
            while(true) {
                req = WWWRequestEncoder.EncodeRequestWWWPost( request );
                yield return StartCoroutine(req.WaitForResponse());

                if (req.exception == null) {
                    loginToken = WWWRequestEncoder.DecodeResponse<LoginToken>(req, LoginToken.Deserialize);
                    if (loginToken != null) {
                        global::Auth.currentAuth = new AuthData(loginToken.loginToken);
                        global::Auth.loginData = new LoginData(loginToken);
                        if (AllLevels.instance != null) {
                            AllLevels.instance.OnConnectedToServer();
                        }
                        OnAuthorized();
                        StartCoroutine("PingCoroutine");
                        FCMBridge.Register();							
                        if (The.progress != null) {
                            Debug.Log("Migrate stars from OnAuthorized() 2");
                            The.progress.MigrateStars();
                        }

                        Integration.instance.ProcessSpecialEvents();
                        yield break;
                    }
                }

                global::Auth.SetReady();
                yield return new WaitForSeconds(60);
            }
        }
    }

    /// <summary>
    /// Set by RequestAuthCoroutineCheckError on LoginCredentialsWrong; read and cleared by the next
    /// successful first login attempt.
    /// </summary>
    private bool loginCredintialsWrong;

    /// <summary>
    /// Asks the server every 20 s, once progress is loaded, for what it holds for the player:
    /// gifts go through ProcessGift and on to the gift popups, bonuses join the login's bonuses.
    /// </summary>
    private IEnumerator PingCoroutine()
    {
        // Each cycle waits 1 s and then 20 s, so a request goes out about every 21 s. Nothing is
        // sent while The.progress is null, but the loop keeps running until the coroutine is
        // stopped.
        while (true)
        {
            yield return new WaitForSeconds(1);
            if (The.progress != null)
            {
                Server.SendPostRequest(PingRequest.GetPingRequest(), (WWWRequest www) => {
                    P ping = WWWRequestEncoder.DecodeResponse<P>(www, P.Deserialize);
                    if (ping == null) {
                        return;
                    }
                    // Bonuses are kept only when there is login data to append them to. The same
                    // flag decides whether the popup opens when no gifts came.
                    bool bonuses = ping.bonuses != null && ping.bonuses.Count > 0 && global::Auth.loginData != null;
                    if (bonuses) {
                        global::Auth.loginData.bonuses.AddRange(ping.bonuses);
                    }
                    if (ping.gifts != null && ping.gifts.Count > 0) {
                        foreach (GiftResponse gift in ping.gifts) {
                            ProcessGift(gift);
                        }
                        // Opens the bonuses and gifts popups too.
                        Friends.AddGifts(ping.gifts);
                    } else if (bonuses) {
                        Integration.ShowGiftsAndBonusesPopup();
                    }
                });
            }
            yield return new WaitForSeconds(20);
        }
    }

    /// <summary>
    /// Maps a server error string to its handling and tells the caller whether to stop: true ends
    /// the auth coroutine, false lets it go on to retrying.
    /// </summary>
    bool RequestAuthCoroutineCheckError(AuthRequest request, ErrorException ex) {
	
        switch (ex.error) {
            case "TooManyDevices":
            case "AuthenticationException":
                IntegrationCallbacks.OnConnectionFailed(ex.error);
                global::Auth.SetReady();
                return true;
            // Invalid or wrong credentials wipe the saved login and password and blank them on the
            // request, so any later send of this request carries empty credentials.
            case "InvalidArguments":
            case "LoginCredentialsWrong":
                Prefs.DeleteKey(PrefsKind.login);
                Prefs.DeleteKey(PrefsKind.password);
                request.email = string.Empty;
                request.password = string.Empty;
                IntegrationCallbacks.OnLoginFailed(ex.error);
                if (ex.error == "LoginCredentialsWrong") {
                    loginCredintialsWrong = true;
                }
                return true;
            // The only case that returns false: the fallback flag is turned off and the failure
            // reported, but the caller continues into its retry loop.
            case "Signature is wrong":
                HTTP.Request.wwwGlobalFallback = false;
                IntegrationCallbacks.OnConnectionFailed(ex.error);
                break;               
            default:
                IntegrationCallbacks.OnConnectionFailed(ex.error);
                global::Auth.SetReady();
                return true;                
        }
	
        return false;
    }

    public virtual void NotifyWhenLivesFull(bool onlyWhenEmpty)
    {

    }

    public virtual void ShowLeaderboard(Campaign campaign, int levelIndex)
    {
        // For example, a campaign named "main" and level 3 give "LEAD_MAIN3"; the base class only
        // logs this code.
        string code = "LEAD_" + campaign.ToString().ToUpper() + levelIndex;

        Debug.Log ("Abstract payment service! Leaderboard " + code + string.Empty);
    }

    public abstract AuthRequest GetAuthRequest(); 

    public abstract void Auth(string userID);

    public abstract void InviteFriends(List<FriendInfo> friendList);

    public abstract string GetPartnerName();

    public abstract void OverwriteUserId(string userid);

    public abstract void Purchase(PurchaseKind type);

    public abstract void OnFirstRun();

    public virtual void FetchFriendScores(string uid, Campaign campaign, int levelIndex, Action<FriendScores> scoreCallback)
    {

    }

    public virtual int FetchFriendScores(string uid, Campaign campaign, int levelIndex)
    {
        return 0;
    }

    public abstract void SyncFriends(string syncData);

    public abstract void OnAuthorized();

    public abstract Language GetDefaultLanguage();
    public virtual string GetClientIdToDisplay()
    {
        return GetClientId();
    }

    public string GetClientName()
    {
        return playerName;
    }

    public abstract string GetClientId();

    public abstract void OnWealthChanged(WealthType type, int newValue, int delta, TransactionType txType, DateTime updateTime);

    public abstract void IncomeTimerEnded(WealthType wealthType);

    public virtual string GetItemPrice(PurchaseKind type)
    {
        // The "{0:0,0}" format pads to at least two digits with group separators, for example 1500
        // becomes "1,500" and 5 becomes "05". The result is then placed into the localized
        // template.
        return String.Format(Localization.Get("msa_item_name_template"), String.Format("{0:0,0}", Payments.GetItemPriceFloat(type)));
    }

    public virtual float GetItemPriceReal(PurchaseKind type)
    {
        return Payments.GetItemPriceFloat(type);
    }      

    public virtual bool IsFriendsSupported()
    {
        return The.partnerSetup.currentPartnerConfig.isFriendsSupported;
    }

    public virtual void ReportCampaignCompleted(Campaign campaign)
    {

    }

    public abstract void ParseParams(string userid = "");

    public virtual bool AllowOffline()
    {
        return true;
    }



    public PurchaseKind[] ListAvailableForSellRubiesPacks()
    {
        return rubiesForSell;
    }

    public PurchaseKind[] GetAllRubiesPacks()
    {
        return allRubies;
    }

    /// <summary>
    /// Offline the wait is cut to 1 s, so the game is not held back before going offline; otherwise
    /// it is 8 s.
    /// </summary>
    public virtual float GetAuthTimeout()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            return 1f;
        }

        return 8f;
    }

    public virtual bool CanLoginWithFacebook()
    {
        return The.partnerSetup.currentPartnerConfig.canLoginWithFb;            
    }

    public virtual bool CanLoginWithOk()
    {
        return The.partnerSetup.currentPartnerConfig.canLoginWithOk;            
    }

    public virtual bool CanLoginWithGoogle()
    {
        return The.partnerSetup.currentPartnerConfig.canLoginWithGoogle;            
    }

    public virtual bool CanLoginWithKakao()
    {
        return The.partnerSetup.currentPartnerConfig.canLoginWithKakao;
    }

    public virtual bool CanShare()
    {
        return The.partnerSetup.currentPartnerConfig.canShare;
    }

    public virtual bool AutoShare()
    {
        return The.partnerSetup.currentPartnerConfig.autoShare;
    }

    public virtual bool EnabledLeaderboards()
    {
        return The.partnerSetup.currentPartnerConfig.enabledLeaderboards;
    }

    public virtual void CallStreamPublish (ShareObject shareObject, bool automatic)
    {
        string url = shareObject.imageUrl;

        string m_link = GetPartnerUrl ();
        // Newlines are widened to " \r\n" before URL-escaping. All four parts are escaped
        // separately and then joined into the sharer query string.
        string m_description = WWW.EscapeURL (shareObject.message.Replace ("\n", " \r\n"));
        string m_name = WWW.EscapeURL (shareObject.title.Replace ("\n", " \r\n"));
        url = WWW.EscapeURL (url);
        m_link = WWW.EscapeURL (m_link);

        string shareUrl =  "http://www.facebook.com/sharer.php?m2w&s=100&p[title]=" + m_name + "&p[summary]=" + m_description + "&p[url]=" + m_link + "&p[images][0]=" + url;
        Utils.OpenUrl (shareUrl, 723, 325, false);
    }

    public void CallStreamPublish()
    {
        // Shares only the partner URL, with no title, summary or image.
        String shareUrl = "http://www.facebook.com/sharer.php?u=" + WWW.EscapeURL(GetPartnerUrl()); 
        Utils.OpenUrl(shareUrl, 723, 325, false);
    }

    public virtual void ProcessGift(GiftResponse giftResponse)
    {

    }

    public virtual void NotifyRequestType(List<FriendInfo> friends, GiftType giftType, string data, Action<FriendInfo> successAction)
    {

    }


    public virtual void Unregister(Action successAction)
    {
        // The base version reports success at once, so successAction must not be null.
        successAction();
    }

    public virtual void GiveGiftRequest(List<FriendInfo> friends, GiftType giftType, string data, bool notifyPaymentService, Action onRequestCompleted)
    {
       
        // Sends only to friends who can still receive this gift type, and flags each of them
        // DenyRequest so they are not offered again right away.
        List<FriendInfo> friendsList = new List<FriendInfo>();
        for (int i=0; i<friends.Count; i++) {
            if (friends [i].CanRequest (giftType)) {
                friends [i].DenyRequest = true;
                friendsList.Add (friends [i]);
            }
        }
        GiftRequest request = GiftRequest.GetGiftRequest (friendsList, giftType, string.Empty, data);

        // The reply refreshes the friend list when it arrives; a failed decode passes null to
        // UpdateFriends.
        Server.SendPostRequest (request, (WWWRequest req) => {
            GetFriendsResponse getFriendsResponse = WWWRequestEncoder.DecodeResponse<GetFriendsResponse>(req, GetFriendsResponse.Deserialize);
            Friends.UpdateFriends(getFriendsResponse != null ? getFriendsResponse.friends : null);
        });


        // The popups and the callback run at once, without waiting for the server. The choice
        // counts the friends passed in, not the filtered list: three friends with one eligible
        // still show the multiple-gift popup.
        if (friends.Count > 1) {
            MultipleGiftSentPopup.ShowPopup (null);
        } else {
            // A single GIFT sent while a requested-gift popup already exists shows that popup
            // again; every other single send shows the plain sent popup.
            if (giftType == GiftType.GIFT && PopupManager.PopupExists(typeof(GiftRequestedPopup))) {
                GiftRequestedPopup.ShowPopup (null);
            } else {
                GiftSentPopup.ShowPopup (null);
            }
        }
        Debug.Log ("onRequestCompleted");
        if (onRequestCompleted != null) {
            onRequestCompleted ();
        }
    }


    public virtual bool CanLoginWith(PartnerKind kind)
    {
        // Checks the global set of supported partners, not the current partner's config.
        return The.config.supportedPartnersSet.Contains(kind);
    }

    public virtual bool CanLogout()
    {
        return false;
    }

    public virtual bool CanUnregister()
    {
        return false;
    }
}

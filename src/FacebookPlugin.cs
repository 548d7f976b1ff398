/*
 * Signs the player in through the Facebook SDK, sends their profile to the game server, and syncs
 * friends along with score-based level progress. Init refreshes the login buttons and calls
 * FbInit, which finishes asynchronously in FacebookLoginCallback. That callback fills uid, token,
 * textData and data, then either starts the server auth coroutine or calls OnAuthorized directly.
 * OnAuthorized reads textData, so the request and score methods depend on that callback having run
 * first. A failed login, or Logout, goes through FbLogout, which hands control back to the wrapped
 * payment service and destroys this component.
 */
using Facebook.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

internal class FacebookPlugin : ProxyPaymentService {
    /// <summary>
    /// Log prints only while this flag is true; it is initialized to true here.
    /// </summary>
    private readonly bool debugMessge = true;

    protected ProgressAbstract localProgress;
    protected string localHash;
    /// <summary>
    /// uid and token come from the current access token in FacebookLoginCallback. textData holds
    /// the raw /me JSON, which OnAuthorized parses later. data is the Base64 of textData's UTF-8
    /// bytes and is sent by GetAuthRequest. All four stay null until the first successful login.
    /// </summary>
    protected string uid;
    protected string data;
    protected string token;
    protected string textData;

    public override float GetAuthTimeout() {
        return 30f;
    }

    public override PartnerKind GetCurrentPartnerKind() {
        return PartnerKind.Facebook;
    }

    public override string GetClientIdToDisplay() {
        return uid;
    }

    public override bool EnabledLeaderboards() {
        return LeaderboardAchievementService.IsAuthenticated();
    }

    public override void ShowLeaderboard(Campaign campaign, int levelIndex) {
        LeaderboardAchievementService.ShowLeaderboard(campaign, levelIndex);
    }

    public override string GetPartnerName() {
        return "FACEBOOK";
    }

    /// <summary>
    /// The order is base setup, then a login-button refresh, then FbInit; FbInit returns before the
    /// SDK has finished initializing or logging in.
    /// </summary>
    public override void Init(string userid) {
        base.Init(userid);

        IntegrationCallbacks.SyncAllLoginButtons();

        FbInit();
    }

    /// <summary>
    /// In the editor play is always allowed; on a device it requires an active Facebook session.
    /// </summary>
    public override bool CanPlay() {
        if (Application.isEditor) {
            return true;
        }

        return FB.IsLoggedIn;
    }

    /// <summary>
    /// Left empty because login is driven from Init through FbInit rather than through this call.
    /// </summary>
    public override void Auth(string userID) {}

    public override bool CanLogout() {
        return false;
    }

    public override bool AutoShare() {
        return true;
    }

    public override bool CanShare() {
        return true;
    }

    /// <summary>
    /// Built from uid and data, so it must run after FacebookLoginCallback has stored the /me
    /// response.
    /// </summary>
    public override AuthRequest GetAuthRequest() {
        return new FbAuthRequest(uid, "fba", data, GlobalSetup.gameId);
    }

    public override string GetClientId() {
        return uid;
    }

    /// <summary>
    /// True once OnAuthorized has stored authorization info in prefs; Logout clears it back to an
    /// empty string.
    /// </summary>
    protected bool HasBeenLoggedIn() {
        return !string.IsNullOrEmpty(GetAuthorizationInfo());
    }

    public override bool CanLoginWithFacebook() {
        return false;
    }

    public override bool CanLoginWithGoogle() {
        return false;
    }

    public override bool CanLoginWith(PartnerKind kind) {
        return false;
    }

    public override bool IsFriendsSupported() {
        return true;
    }

    public override bool CanLoginWithOk() {
        return false;
    }

    public void SetProgress(ProgressAbstract save, string hash) {
        localProgress = save;
        localHash = hash;
    }

    public override void Logout() {
        StopCoroutine("PingCoroutine");

        SetAuthorizationInfo(string.Empty);

        FbLogout();
    }

    /// <summary>
    /// Saves straight after setting, so the value is written out at once rather than on the next
    /// save.
    /// </summary>
    protected void SetAuthorizationInfo(string data) {
        Prefs.SetString(PrefsKind.auth_info, data);
        Prefs.Save();
    }

    protected string GetAuthorizationInfo() {
        return Prefs.GetString(PrefsKind.auth_info, string.Empty);
    }

    /// <summary>
    /// Creates any missing containers from friendInfoResponse down to the levels dictionary, then
    /// maps the flat level number to a campaign and level index. It replaces that campaign's entry
    /// with a fresh CampaignInfo holding only lastLevel. Returns false when the level has no index,
    /// and logs that only under the MapLog flag. Example: a friend with no score is called with
    /// level 0 and gets whichever campaign entry index 0 maps to.
    /// </summary>
    private bool SetLevelProgress(FriendInfo friendInfo, int level) {
        if (friendInfo.friendInfoResponse == null) {
            friendInfo.friendInfoResponse = new FriendInfoResponse();
        }

        if (friendInfo.friendInfoResponse.campaigns == null) {
            friendInfo.friendInfoResponse.campaigns = new LevelsStatus();
        }

        if (friendInfo.friendInfoResponse.campaigns.levels == null) {
            friendInfo.friendInfoResponse.campaigns.levels = new Dictionary<Campaign, CampaignInfo>();
        }

        var index = CampaignLevelIndex.GetCampaignLevelIndex(level, false);
        if (index != null) {
            var campaignInfo = new CampaignInfo();
            campaignInfo.lastLevel = index.levelIndex;
            friendInfo.friendInfoResponse.campaigns.levels[index.campaign] = campaignInfo;
            return true;
        } else {
            if (The.config.HasFlag(Flag.MapLog)) {
                Debug.LogError("No index for level: " + level);
                Debug.LogError(friendInfo);
            }
        }
        return false;
    }

    /// <summary>
    /// FB.Init is given this same method as its callback, so the method runs again once the SDK is
    /// initialized and then takes the login branch.
    /// </summary>
    private void FbInit() {
        Log("FACEBOOK: id:" + FB.AppId + " initialized:" + FB.IsInitialized);

        if (!FB.IsInitialized) {
            FB.Init(FbInit, null);
            return;
        }

        // An existing session is reused only while its token has not expired by local time.
        // Otherwise a fresh login is requested.
        if (FB.IsLoggedIn && AccessToken.CurrentAccessToken.ExpirationTime > DateTime.Now) {
            Log("FACEBOOK: logged in, just callback");
            FacebookLoginCallback(null);
        } else {
            // The extended permission set, including publish_actions, is requested only when the
            // PUBLISH_ACTIONS flag is set.
            List<string> listPermissions = The.config.HasFlag(Flag.PUBLISH_ACTIONS)
                                               ? new List<string>() { "email", "public_profile", "user_friends", "user_games_activity", "publish_actions" }
                                               : new List<string>() { "email", "public_profile", "user_friends" };
            Log("FACEBOOK: start login");
            FB.LogInWithReadPermissions(listPermissions, FacebookLoginCallback);
        }
    }

    /// <summary>
    /// Runs for every login outcome. Any result that leaves FB.IsLoggedIn false, such as cancel or
    /// error, falls through to FbLogout.
    /// </summary>
    private void FacebookLoginCallback(IResult result) {
        Log("FACEBOOK: login callback");
        if (FB.IsLoggedIn) {
            var access = AccessToken.CurrentAccessToken;
            uid = access.UserId;
            token = access.TokenString;

            Log("FACEBOOK: info, userId:" + access.UserId);

            FB.API("/me?fields=id,first_name,gender,locale,email", HttpMethod.GET, aResult => {
                textData = aResult.RawResult;
                Log("FACEBOOK: me data:" + textData);

                // data must be set before GetAuthRequest runs on the next line, because the
                // request is built from it.
                data = Convert.ToBase64String(Encoding.UTF8.GetBytes(textData));

                var request = GetAuthRequest();
                if (global::Auth.IsAuthEnabled()) {
                    Log("IsAuthEnabled()");
                    Integration.StartCoroutine(RequestAuthCoroutine(request));
                } else {
                    Log("not IsAuthEnabled()");
                    OnAuthorized();
                }
            });
        } else {
            FbLogout();
        }
    }

    /// <summary>
    /// The SDK session is closed only if one is open. The inherited paymentService is then restored
    /// and initialized with a null user. Destroy only marks the component, and Unity removes it at
    /// the end of the frame, so the lines after it still run.
    /// </summary>
    private void FbLogout() {
        if (FB.IsLoggedIn) {
            FB.LogOut();
        }
        The.paymentService = paymentService;
        The.paymentService.Init(null);
        Destroy(this);

        global::Auth.SetReady();

        IntegrationCallbacks.SyncAllLoginButtons();
    }

    /// <summary>
    /// With no invite URL configured, an app request goes to the given friends' uids, and null is
    /// passed instead of an empty list when there are none. With a URL, a mobile app invite is sent
    /// using the configured image, or icon.png from the share image folder when no image URL is
    /// set.
    /// </summary>
    public override void InviteFriends(List<FriendInfo> friendList) {
        Log("FACEBOOK: Invite with invite link:" + The.config.FBInviteUrl);

        if (String.IsNullOrEmpty(The.config.FBInviteUrl)) {
            Debug.LogWarning("FB invite link is empty, please configure link in BuildConfigMenu");

            var apprequestToIds = new List<string>();
            if (friendList != null) {
                foreach (var friend in friendList) {
                    apprequestToIds.Add(friend.uid);
                }
            }

            List<string> toRequest = apprequestToIds.Count > 0 ? apprequestToIds : null;

            FB.AppRequest(Localization.Get("InviteFriendText"),
                          toRequest,
                          new List<object>(),
                          null,
                          null,
                          string.Empty,
                          string.Empty,
                          appRequestCallback);
        } else {
            var defImagePath = ShareFunctions.GetImageFolder() + "icon.png";
            FB.Mobile.AppInvite(new Uri(The.config.FBInviteUrl),
                                string.IsNullOrEmpty(The.config.FBInviteImageUrl) ? new Uri(defImagePath) : new Uri(The.config.FBInviteImageUrl),
                                appRequestCallback);
        }
    }

    /// <summary>
    /// Only logs. It checks in turn for a null result, an error, a cancel and an empty body, and
    /// stops at the first one it finds.
    /// </summary>
    private void appRequestCallback(IResult result) {
        Debug.Log("FACEBOOK: appRequestCallback");

        if (result == null) {
            Debug.LogError("FACEBOOK: appRequestCallback  result is null");
            return;
        }

        if (!string.IsNullOrEmpty(result.Error)) {
            Debug.LogError("FACEBOOK: appRequestCallback error:" + result.Error);
            return;
        }

        if (result.Cancelled) {
            Debug.LogError("FACEBOOK: appRequestCallback canceled");
            return;
        }

        if (string.IsNullOrEmpty(result.RawResult)) {
            Debug.LogError("FACEBOOK: appRequestCallback empty response");
            return;
        }

        Debug.Log("FACEBOOK: appRequestCallback response:" + result.RawResult);
    }

    /// <summary>
    /// Fetches every score for the app with the stored token. The callback runs once for each entry
    /// whose user id equals friendId, so it runs zero times when there is no such entry. The result
    /// depends only on friendId.
    /// </summary>
    public override void FetchFriendScores(string friendId, Campaign campaign, int levelIndex, Action<FriendScores> scoreCallback) {
        FB.API("/" + FB.AppId + "/scores", HttpMethod.GET, result => {
            Hashtable hashtable = (Hashtable)JSON.JsonDecode(result.RawResult);
            object data = hashtable["data"];
            ArrayList list = (ArrayList)data;
            foreach (Hashtable entry in list) {
                if (((Hashtable)entry["user"])["id"].ToString() == friendId) {
                    scoreCallback(new FriendScores(friendId, Convert.ToInt64(entry["score"].ToString())));
                }
            }
        }, new Dictionary<string, string> {
            {"access_token", token}
        });
    }

    /// <summary>
    /// Turns every score entry into a FriendScores and calls the callback exactly once, with an
    /// empty list when there are no entries.
    /// </summary>
    public void FetchAllFriendsScores(Action<List<FriendScores>> scoreCallback) {
        FB.API("/" + FB.AppId + "/scores", HttpMethod.GET, result => {
            Debug.Log("Fetched friend's scores: " + result.RawResult);
            Hashtable hashtable = (Hashtable)JSON.JsonDecode(result.RawResult);
            List<FriendScores> scoresList = new List<FriendScores>();
            object data = hashtable["data"];
            ArrayList list = (ArrayList)data;
            foreach (Hashtable entry in list) {
                var friendId = ((Hashtable)entry["user"])["id"].ToString();
                var scores = new FriendScores(friendId, Convert.ToInt64(entry["score"].ToString()));
                scoresList.Add(scores);
                Debug.LogError("Adding friends " + scores.uid + " level:" + scores.scores);
            }
            scoreCallback(scoresList);
        }, new Dictionary<string, string> {
            { "access_token", token }
        });
    }

    /// <summary>
    /// Automatic shares act only on wins. They publish to the leaderboard, and if server auth is
    /// disabled they post indexTotal to the player's own Facebook score only when it beats the
    /// stored score. Example: stored 12 and indexTotal 12 posts nothing, while indexTotal 13 posts
    /// 13. Manual shares open a feed dialog, with title used as both link name and caption.
    /// </summary>
    public override void CallStreamPublish(ShareObject shareObject, bool automatic) {
        Debug.Log("Type: " + shareObject.type);

        if (automatic) {
            if (shareObject.type != ShareActionTypes.Win) {
                return;
            }

            LeaderboardAchievementService.PublishScore(The.levelAbstract.levelParameters.campaign, The.levelAbstract.levelParameters.index, ProgressLogic.GetLeaderboardScore());

            if (global::Auth.IsAuthEnabled()) {
                return;
            }

            FetchFriendScores(uid, Campaign.None, 0, score => {
                if (The.levelAbstract.levelParameters.indexTotal <= score.scores) {
                    return;
                }

                FB.API("/me/scores", HttpMethod.POST, result => { Debug.Log("Finished posting scores: " + result.RawResult); }, new Dictionary<string, string> {
                    {"score", The.levelAbstract.levelParameters.indexTotal.ToString()}
                });
            });
        } else {
            FB.FeedShare(
                uid,
                new Uri(shareObject.imageHref),
                shareObject.title,
                shareObject.title,
                shareObject.message,
                new Uri(shareObject.imageUrl),
                string.Empty,
                null
            );
        }
    }

    /// <summary>
    /// On the first authorization (no stored auth info) it starts online saves, grants bonuses if
    /// LOCAL_BONUSES is set, and stores the auth info. Later logins start saves and grant bonuses
    /// only when that flag is set. It then parses textData from the login callback to set the
    /// language from the locale and to send the player's name, 300x300 picture URL and gender to
    /// the server.
    /// </summary>
    public override void OnAuthorized() {
        base.OnAuthorized();

        if (!HasBeenLoggedIn()) {
            OnlineSaves.InitSystemCoroutine();

            if (The.config.HasFlag(Flag.LOCAL_BONUSES)) {
                Bonuses.GrantRegistrationBonusIfAvailable();
                Bonuses.GrantChainedBonusIfAvailable();
            }

            var authInfo = new AuthorizationInfo(uid, "FACEBOOK");
            SetAuthorizationInfo(authInfo.Serialize());
        } else if (The.config.HasFlag(Flag.LOCAL_BONUSES)) {
            OnlineSaves.InitSystemCoroutine();
            Bonuses.GrantChainedBonusIfAvailable();
        }

        Debug.Log("----------- userData:" + textData);

        Hashtable userData = (Hashtable)JSON.JsonDecode(textData);

        Debug.Log("----------- userData hashtable:" + userData);
        LanguageUtils.TrySetLanguage((string)userData["locale"], The.config.defaultLanguage);

        userData["name"] = userData["first_name"];
        Server.SendPostRequest(Friends.CreateSyncMyInfoRequest((string)userData["first_name"],
                                                               "https://graph.facebook.com/" + (string)userData["id"] + "/picture?type=large&width=300&height=300",
                                                               (string)userData["gender"],
                                                               0,
                                                               The.languageSetup.CurrentLanguage.ToString()),
                               www => { Debug.Log("Sync my info done"); });
        Debug.Log("Requesting friends...");

        // Only friends whose entry has an installed key become SyncFriend requests. The server's
        // reply to the batch replaces the friend list through Friends.UpdateFriends.
        FB.API("/me/friends?fields=id,first_name,name,installed", HttpMethod.GET, result => {
            Debug.Log("Friends received:" + result.RawResult);
            Hashtable hashtable = (Hashtable)JSON.JsonDecode(result.RawResult);
            var requests = new List<AbstractRequest>();

            ArrayList list = (ArrayList)hashtable["data"];
            foreach (Hashtable friend in list) {
                if (friend.ContainsKey("installed")) {
                    Debug.Log("Added:" + (string)friend["first_name"]);
                    requests.Add(new SyncFriend((string)friend["id"],
                                                (string)friend["first_name"],
                                                "https://graph.facebook.com/" + (string)friend["id"] + "/picture?type=large&width=300&height=300",
                                                string.Empty,
                                                null));
                }
            }

            Debug.Log("Will sync " + requests.Count + " friends");
            Server.SendPostRequestArray(SyncFriendsRequest.CreateSyncFriendsRequest(null),
                                        requests,
                                        www => {
                                            Debug.Log("Sync my friends done: " + www.www.ResponseText());
                                            var getFriendsResponse = WWWRequestEncoder.DecodeResponse<GetFriendsResponse>(www, GetFriendsResponse.Deserialize);

                                            Friends.UpdateFriends(getFriendsResponse != null ? getFriendsResponse.friends : null);
                                        },
                                        www => { Debug.Log("SyncFriendsRequest Failed"); });

            // When no server auth is active, the friend list is also built locally. Each friend is
            // first placed at level 0, and then a second pass uses Facebook scores as level
            // numbers.
            if (global::Auth.currentAuth == null) {
                var friendList = new List<FriendInfo>();
                foreach (SyncFriend request in requests) {
                    var friendInfo = new FriendInfo();
                    friendInfo.uid = request.uid;
                    friendInfo.name = request.name;
                    friendInfo.lastName = request.lastName;
                    friendInfo.photo = request.photo;

                    SetLevelProgress(friendInfo, 0);
                    friendList.Add(friendInfo);
                }
                Friends.UpdateFriends(friendList);

                var friendsMap = new Dictionary<string, FriendInfo>();

                // Keyed by uid through the indexer, so a duplicate uid keeps the last FriendInfo
                // seen.
                foreach (var item in friendList) {
                    friendsMap[item.uid] = item;
                }

                // Only friends that have a score entry reach AddFriends. Scores whose uid is not
                // in friendsMap, such as the player's own score, are skipped. Example: friends A
                // and B with a single score for A passes only A, set to that level.
                FetchAllFriendsScores(scoresList => {
                    var finalFriendsList = new List<FriendInfo>();
                    foreach (var item in scoresList) {
                        FriendInfo friendForUpdate;
                        if (friendsMap.TryGetValue(item.uid, out friendForUpdate)) {
                            SetLevelProgress(friendForUpdate, (int)item.scores);
                            finalFriendsList.Add(friendForUpdate);
                        }
                    }

                    Friends.AddFriends(finalFriendsList);
                });
            }

        }, null);
    }

    /// <summary>
    /// Routes every FACEBOOK-prefixed trace through the debugMessge flag, while the error paths
    /// call Debug directly.
    /// </summary>
    private void Log(string message) {
        if (debugMessge) {
            Debug.Log(message);
        }
    }
}

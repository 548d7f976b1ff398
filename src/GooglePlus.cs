/*
 * Wraps another payment service and signs in through Google Play Games. Init starts the
 * leaderboard and achievement service once. On success, the Play Games user id is stored, sent to
 * the server as a DeviceAuthRequest, and saved as GOOGLE auth info. On failure, the wrapped
 * service becomes the global one again and this component is destroyed. After the server
 * authorizes, OnAuthorized may reinit online saves, then loads the player's friends and syncs them
 * to the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GooglePlus : ProxyPaymentService
{
    public ProgressAbstract localProgress;
    public string localHash;

    /// <summary>
    /// Set only inside the Init callback, so Init calls made before that callback fires each start
    /// the platform again.
    /// </summary>
    protected bool SocialPlatformActivated = false;
    protected bool SocialPlaltformAuthenticated = false;
    /// <summary>
    /// Captured before this login's request starts, so it reflects whether a partner login existed
    /// beforehand; OnAuthorized reads it to decide on OnlineSaves.Reinit.
    /// </summary>
    protected bool firstAuthorize = false;

    /// <summary>
    /// Play Games local user id; it stays null until AuthorizationSuccess, so earlier auth requests
    /// and displayed ids carry null.
    /// </summary>
    private string uid;

    public GooglePlus() : base()
    {
    }

    public override float GetAuthTimeout()
    {
        return 30f;
    }

    /// <summary>
    /// Left empty because the server request is started from AuthorizationSuccess once the platform
    /// reports success.
    /// </summary>
    public override void Auth(string userID)
    {
    }

    public override AuthRequest GetAuthRequest()
    {
        return new DeviceAuthRequest(uid, "ANDROID", string.Empty);
    }

    public override string GetClientIdToDisplay()
    {
        return uid;
    }

    #region GooglePlayServices

    public override void Init(string userid)
    {
        base.Init (userid);
        if (!SocialPlatformActivated)
        {
            LeaderboardAchievementService.Init((result) => {
                SocialPlatformActivated = true;
                Debug.Log("Google play platform activated with result: " + result);
                OnCallback(result);
            });
        }
    }

    private  void OnCallback(bool success)
    {
        if (success)
        {
            AuthorizationSuccess();
        }
        else
        {
            AuthorizationFailed();
        }
    }

    /// <summary>
    /// Hands The.paymentService back to the wrapped service before destroying this component, then
    /// refreshes the login buttons so they read the restored service.
    /// </summary>
    private void AuthorizationFailed(string details = "")
    {
        Debug.Log("Google play platform authentication failed with error: " + details);
        The.paymentService = this.paymentService;
        UnityEngine.Object.Destroy(this);
        IntegrationCallbacks.SyncAllLoginButtons();
    }

    /// <summary>
    /// The auth request starts in the same call that saves the GOOGLE auth info, so HasBeenLoggedIn
    /// reads true afterwards.
    /// </summary>
    private void AuthorizationSuccess()
    {
        string user = Social.localUser.id;
        Debug.Log("Google play platform authenticated, user: " + user);
        SocialPlaltformAuthenticated = true;
        uid = user;
        firstAuthorize = !global::Auth.HasLogedInWithPartner();

        StartCoroutine(RequestAuthCoroutine(GetAuthRequest()));

        var authInfo = new AuthorizationInfo(user, "GOOGLE");
        this.SetAuthorizationInfo(authInfo.Serialize());
    }

    public override bool EnabledLeaderboards()
    {
        return LeaderboardAchievementService.IsAuthenticated();
    }

    public override bool AutoShare()
    {
        return true; // no manual posting in GooglePlay
    }

    public override PartnerKind GetCurrentPartnerKind()
    {
        return PartnerKind.GooglePlus;
    }

    public override bool CanShare()
    {
        return false; // no manual posting in GooglePlay
    }

    public override void InviteFriends(List<FriendInfo> friendList)
    {
        Debug.Log("Inviting friends:" + GetPartnerName());
        // Opens a mail draft with only a subject and no recipient.
        Application.OpenURL("mailto:?subject=Join me this awesome game!");
    }

    public override void ReportCampaignCompleted(Campaign campaign)
    {
        base.ReportCampaignCompleted(campaign);
    }

    public override void NotifyWhenLivesFull(bool onlyWhenEmpty)
    {
        base.NotifyWhenLivesFull(onlyWhenEmpty);
    }

    public override bool IsFriendsSupported()
    {
        return true;
    }

    public override void OnAuthorized()
    {
        base.OnAuthorized();

        // AuthorizationSuccess normally saves this already, so this write happens only when the
        // stored auth info is empty.
        if (!HasBeenLoggedIn())
        {
            var authInfo = new AuthorizationInfo(uid, "GOOGLE");
            SetAuthorizationInfo(authInfo.Serialize());
        }

        if (firstAuthorize)
        {
            OnlineSaves.Reinit();
        }

        Debug.Log("Requesting friends...");
        Social.localUser.LoadFriends(new System.Action<bool>((bool success) =>
        {
            // A failed friends load stops here, so neither the server sync nor the local list
            // runs.
            if (!success)
            {
                Debug.Log("Failed to load list of friends");
                return;
            }

            List<AbstractRequest> syncFriendsList = new List<AbstractRequest>();
            foreach (var friend in Social.localUser.friends)
            {
                string photo = string.Empty;
                // Only PlayGamesUserProfile exposes an avatar URL; other profiles keep an empty
                // photo.
                if (friend is PlayGamesUserProfile)
                {
                    photo = (friend as PlayGamesUserProfile).AvatarURL;
                }
                syncFriendsList.Add(new SyncFriend(friend.id, friend.userName, photo, string.Empty, friend.image));
            }

            Debug.Log("Will sync " + syncFriendsList.Count + " friends");
            Server.SendPostRequestArray(SyncFriendsRequest.CreateSyncFriendsRequest(null),
                syncFriendsList,
                (WWWRequest request) =>
                {
                    // A null request is dropped before decoding.
                    if (request == null)
                    {
                        return;
                    }

                    Debug.Log("Sync my friends done");
                    GetFriendsResponse response = WWWRequestEncoder.DecodeResponse<GetFriendsResponse>(request, GetFriendsResponse.Deserialize);
                    Friends.UpdateFriends(response != null ? response.friends : null);
                },
                (WWWRequest request) =>
                {
                    Debug.Log("SyncFriendsRequest Failed");
                }
            );

            // With no current server auth, the friend list is also built locally from the same
            // profiles, so friends show up without the server reply.
            if (global::Auth.currentAuth == null)
            {
                List<FriendInfo> friends = new List<FriendInfo>();
                // The list is typed as AbstractRequest, but every entry added above is a
                // SyncFriend, so this cast holds.
                foreach (SyncFriend p in syncFriendsList)
                {
                    var friend = new FriendInfo(p.PhotoTexture);
                    friend.uid = p.uid;
                    friend.name = p.name;
                    friend.lastName = p.lastName;
                    friend.photo = p.photo;
                    friends.Add(friend);
                }

                Friends.UpdateFriends(friends);
            }
        }));
    }

    /// <summary>
    /// Gathers the score owners' ids and loads their profiles in one call. First throws
    /// InvalidOperationException if a score's user is missing from the loaded array.
    /// </summary>
    internal static void LoadUserInfo(LeaderboardScoreData lb)
    {
        List<string> userids = new List<string>();
        foreach (IScore score in lb.Scores)
        {
            userids.Add(score.userID);
        }

        Social.LoadUsers(userids.ToArray(), (userarray) =>
        {
            foreach (IScore score in lb.Scores)
            {
                IUserProfile user = userarray.First(userObj => userObj.id.Equals(score.userID));
            }
        });
    }
    #endregion

    public override void ShowLeaderboard(Campaign campaign, int levelIndex)
    {

        PlayGamesPlatform.Instance.ShowLeaderboardUI(LeaderboardAchievementService.instance.GetLeaderboardId(campaign, levelIndex));
    }

    #region IStreamPublish implementation

    public override void CallStreamPublish(ShareObject shareObject, bool automatic)
    {
        // Only Win publishes, using the current score. The listed bonus, unlock, upgrade and level
        // types do nothing, and any other type throws ArgumentOutOfRangeException.
        switch (shareObject.type)
        {
            case ShareActionTypes.BonusDaily:
            case ShareActionTypes.BonusReferral:
            case ShareActionTypes.BonusPerDay:
            case ShareActionTypes.BonusOneTime:
            case ShareActionTypes.BonusVip:
            case ShareActionTypes.CollectArtifact:
            case ShareActionTypes.UnlockMonster:
            case ShareActionTypes.UnlockSpell:
            case ShareActionTypes.UnlockBuilding:
            case ShareActionTypes.UpgradeMonster:
            case ShareActionTypes.UpgradeSpell:
            case ShareActionTypes.UpgradeBuilding:
            case ShareActionTypes.LevelUp:
                {
                    break;
                }
            case ShareActionTypes.Win:
                LeaderboardAchievementService.PublishScore(The.levelAbstract.levelParameters.campaign, The.levelAbstract.levelParameters.index, ProgressLogic.GetCurrentScore());
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    #endregion

    public static string GetLeaderboardName(Campaign campaign, int levelIndex)
    {
        // The key is "LEAD_" plus the level number, uppercased before lookup. A level number of 12
        // looks up LEAD_12. A null dictionary or a missing key logs the miss and returns null.
        string name = "LEAD_" + CampaignLevelIndex.GetLevelNumber(campaign, levelIndex, false, true);
        string id;
        if (The.config.leaderboardsGooglePlayDict != null && The.config.leaderboardsGooglePlayDict.TryGetValue(name.ToUpper(), out id))
        {
            Debug.Log("Leaderboard " + name + " found: " + id);
            return id;
        }

        Debug.Log("Leaderboard for campaign '" + campaign + "' level " + levelIndex + " not found");
        return null;
    }

    #region INeedsAuthorization implementation

    protected void SetAuthorizationInfo(string data)
    {
        Prefs.SetString(PrefsKind.auth_info, data);
        Prefs.Save();
    }

    protected string GetAuthorizationInfo()
    {
        return Prefs.GetString(PrefsKind.auth_info, string.Empty);
    }

    /// <summary>
    /// True whenever any auth info is stored, whatever partner it names.
    /// </summary>
    protected bool HasBeenLoggedIn()
    {
        return !string.IsNullOrEmpty(GetAuthorizationInfo());
    }

    #endregion

    public override bool CanLoginWithFacebook()
    {
        return false;
    }

    public override bool CanLoginWithOk()
    {
        return false;
    }

    public override bool CanLoginWithGoogle()
    {
        return false;
    }

    public override bool CanLoginWith(PartnerKind kind)
    {
        // Returns false for every partner kind.
        return false;
    }
}

/*
 * Android store service that picks its login path from the AUTHORIZE_BY_GOOGLE config flag. With
 * the flag, the leaderboard and achievement service starts first, and on success its user id goes
 * to the server under the ANDROID partner; on failure auth is only marked ready. Without the flag,
 * authorization is reported done at once and a Google advertising id login follows.
 */
using System.Collections;
using UnityEngine;

public class AndroidPlayStore : UnibillPurchaseService
{
    string userId;

    public AndroidPlayStore() : base() {}

    #region implemented abstract members of PaymentService

    public override void Auth(string userID)
    {
        Debug.Log("AndroidPlayStore auth");
        if (The.config.HasFlag(Flag.AUTHORIZE_BY_GOOGLE))
        {
            LeaderboardAchievementService.Init(OnSocialReady);
        }
        else
        {
            // The save-ready notice and OnAuthorized run before the ad-id request starts, so they
            // do not wait on the server reply.
            Integration.OnAuthorizationSuccessSaveReady();
            OnAuthorized();
            AuthorizeWithGoogleAdId();
        }
    }

    /// <summary>
    /// If no ad id comes back, userId keeps its previous value, which GetClientId returns. An
    /// existing partner login skips only the server request, not SetUserId.
    /// </summary>
    public void AuthorizeWithGoogleAdId()
    {
        userId = FCMBridge.GetGoogleAdId();
        if (userId != null)
        {
            StatisticCollector.SetUserId(userId);
            if (!global::Auth.HasLogedInWithPartner())
            {
                StartCoroutine(GoogleAdIdAuthCoroutine(userId));
            }
        }
        else
        {
            Debug.LogError("Unable to obtain GetGoogleAdId for authorization");
        }
    }

    public override string GetClientId()
    {
        return userId;
    }

    private IEnumerator GoogleAdIdAuthCoroutine(string googleAdId)
    {
        // Online saves are reinitialized only after the auth coroutine has finished.
        yield return StartCoroutine(RequestAuthCoroutine(new AuthRequest(googleAdId, "googleadid")));
        OnlineSaves.Reinit();
    }

    public override bool EnabledLeaderboards()
    {
        return LeaderboardAchievementService.IsAuthenticated();
    }

    public override void ShowLeaderboard(Campaign campaign, int levelIndex)
    {
        LeaderboardAchievementService.ShowLeaderboard(LeaderboardAchievementService.instance.GetLeaderboardId(campaign, levelIndex));
    }

    #region IStreamPublish implementation

    public override void CallStreamPublish(ShareObject shareObject, bool automatic)
    {
        // Only a win publishes a score; every other share type is ignored.
        if (shareObject.type == ShareActionTypes.Win)
        {
            LeaderboardAchievementService.PublishScore(The.levelAbstract.levelParameters.campaign, The.levelAbstract.levelParameters.index, ProgressLogic.GetLeaderboardScore());
        }
    }

    #endregion

    public override bool CanLoginWithGoogle()
    {
        return false;
    }
    
    private void OnSocialReady(bool success)
    {
        if (success)
        {
            userId = LeaderboardAchievementService.GetUserId();
            StartCoroutine(RequestAuthCoroutine(GetAuthRequest()));
        }
        else
        {
            global::Auth.SetReady();
        }
    }

    public override AuthRequest GetAuthRequest()
    {
        // Returns null when auth is disabled or the leaderboard service is not signed in, so
        // OnSocialReady can hand RequestAuthCoroutine a null request.
        if (!global::Auth.IsAuthEnabled())
        {
            return null;
        }
        if (!LeaderboardAchievementService.IsAuthenticated())
        {
            return null;
        }
        return new DeviceAuthRequest(userId, "ANDROID", string.Empty);
    }
    #endregion
}

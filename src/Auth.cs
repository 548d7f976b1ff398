/*
 * Holds the process-wide login state: the current auth token, login data and a readiness flag.
 * Most capability checks ask The.paymentService when Payments.PaymentServiceExists() is true.
 * Without a service they fall back to a fixed default: false for login, logout and unregister,
 * true for CanPlay, and the configured partner or partner set otherwise. A partner login is
 * remembered as the auth_info pref string, which GetAuthorizationInfo parses. Logout and
 * Unregister clear and save the user-agreement pref before anything else.
 */
using System;
using UnityEngine;

static class Auth
{
    public static AuthData currentAuth;
    public static LoginData loginData;
    public static bool isReady = false;
    /// <summary>
    /// Set after the first warning, so a missing payment service is logged once per run, not on
    /// every call.
    /// </summary>
    private static bool wasWarning;
    public static string GetClientUid()
    {
        // With no payment service the client id is an empty string, not null.
        if (The.paymentService == null)
        {
            if (!wasWarning)
            {
                wasWarning = true;
                Debug.Log("Payment service = NULL while getting client Uid");
            }
            return string.Empty;
        }
        return The.paymentService.GetClientId();
    }

    public static bool IsReady()
    {
        return isReady;
    }

    public static bool HasLogedInWithPartner ()
    {
        // Any non-empty stored auth_info counts as a partner login. Its content is not parsed
        // here.
        return !string.IsNullOrEmpty(Prefs.GetString(PrefsKind.auth_info, string.Empty));
    }

    public static void SetReady ()
    {
        isReady = true;
    }

    public static AuthorizationInfo GetAuthorizationInfo()
    {
        return AuthorizationInfo.Deserialize(Prefs.GetString(PrefsKind.auth_info, string.Empty));
    }

    public static bool IsAuthorized()
    {
        return currentAuth != null;
    }

    public static bool CanLoginWithOk()
    {
        if (Payments.PaymentServiceExists())
        {
            return The.paymentService.CanLoginWithOk();
        }
        return false;
    }

    public static bool CanLogout()
    {
        if (Payments.PaymentServiceExists())
        {
            return The.paymentService.CanLogout();
        }
        return false;
    }
    public static bool CanUnregister()
    {
        if (Payments.PaymentServiceExists())
        {
            return The.paymentService.CanUnregister();
        }
        return false;
    }

    public static PartnerKind GetCurrentPartnerKind()
    {
        if (Payments.PaymentServiceExists())
        {
            return The.paymentService.GetCurrentPartnerKind();
        }
        // With no payment service the partner comes from the static config.
        return The.config.partner;
    }

    public static bool CanLoginWithGoogle ()
    {
        if (Payments.PaymentServiceExists())
        {
            return The.paymentService.CanLoginWithGoogle();
        }
        return false;
    }

    public static void Logout()
    {
        // The agreement reset is saved before the service call, so it stays saved even when no
        // payment service exists.
        Prefs.SetInt(PrefsKind.userAgreementAccepted, 0);
        Prefs.Save();
        if (Payments.PaymentServiceExists())
        {
            Debug.Log("Logging out from :" + The.paymentService.GetPartnerName());
            The.paymentService.Logout();
        }
        else
        {
            Debug.LogError("No paymentService to logout from!");
        }
    }

    public static void Unregister ()
    {
        Prefs.SetInt(PrefsKind.userAgreementAccepted, 0);
        Prefs.Save();
        // Local data is wiped first: mailbox, saves, and a fresh wealth object that is then saved.
        // The stat report and server delete request follow.
        The.progress.mailbox.CleanAll();
        Saves.ResetAccount();
        Wealth.playerWealth = new ServerSynchronizedWealth();
        Wealth.SaveCurrentState();
        CampaignLevelIndex maxUnlockedLevel = ProgressLogic.GetMaxUnlockedLevelAndCampaign();
        // When no level is unlocked, 0 is reported as the level index. Rubies are read from the
        // wealth object just replaced.
        UnregisterStat.ReportUnregisterStat(maxUnlockedLevel != null ? maxUnlockedLevel.GetTotalIndex() : 0, Wealth.Get(WealthType.RUBIES));
        Server.SendPostRequest(DeleteDataRequest.CreateRequest(),null);
        The.paymentService.Unregister(delegate
        {

        });
    }

    public static bool CanLoginWithFacebook()
    {
        if (Payments.PaymentServiceExists())
        {
            return The.paymentService.CanLoginWithFacebook();
        }
        return false;
    }

    public static bool CanPlay()
    {
        if (Payments.PaymentServiceExists())
        {
            return The.paymentService.CanPlay();
        }
        // Unlike the login checks, play is allowed by default when there is no payment service.
        return true;
    }

    public static bool CanLoginWith(PartnerKind kind)
    {
        if(Payments.PaymentServiceExists())
        {
            return The.paymentService.CanLoginWith(kind);
        }
        // With no payment service, a partner can log in only if the config lists it as supported.
        return The.config.supportedPartnersSet.Contains(kind);
    }

    public static bool CanLoginWithKakao()
    {
        if (Payments.PaymentServiceExists())
        {
            return The.paymentService.CanLoginWithKakao();
        }
        return false;
    }
    public static bool CanLogin()
    {
        // True if at least one of the four partner logins is possible.
        return CanLoginWithFacebook() || CanLoginWithGoogle() || CanLoginWithOk() || CanLoginWithKakao();
    }

    public static bool CanGiftsBeSentInGeneral()
    {
        // Gifts need both login data from the server and auth to be enabled.
        if (loginData == null
            || !IsAuthEnabled())
        {
            return false;
        }
        return true;
    }

    public static bool IsAuthEnabled()
    {
        // Auth is enabled only when the AUTH_DISABLED flag is off, a partner config is loaded, and
        // that config does not disable auth.
        if (The.config.HasFlag(Flag.AUTH_DISABLED))
        {
            return false;
        }
        if (The.partnerSetup.currentPartnerConfig == null)
        {
            return false;
        }
        return !The.partnerSetup.currentPartnerConfig.authDisabled;
    }

    public static bool CanGiftsBeSentNow()
    {
        // Returns on the first friend who can be asked for a life. An empty friend list gives
        // false.
        foreach (FriendInfo friend in Friends.GetFriends())
        {
            if (friend.CanRequest(GiftType.LIFE))
            {
                return true;
            }
        }
        return false;
    }
}

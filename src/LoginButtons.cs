/*
 * Keeps a panel of sign-in controls in step with the current authentication state. Awake wires
 * each partner button, plus any assigned older per-partner button, to switch the payment system
 * and resync. It also subscribes SyncLoginButtons to the static onChangeLoginState delegate, and
 * OnDestroy removes that subscription. SyncLoginButtons shows only what Auth and Integration
 * allow, fills the membership and client id labels, picks the login or logout panel and re-lays
 * out the table. SyncAllLoginButtons refreshes other panels and every live instance through that
 * delegate.
 */
using System.Collections.Generic;
using UnityEngine;
using Action = System.Action;

public class LoginButtons : MonoBehaviour
{
    /// <summary>
    /// These older fields are still synced and wired whenever they are assigned. ConvertButtons
    /// moves them into partnerButtons and then clears them.
    /// </summary>
    [Outdated("Use partnerButtons")] public UIButton fbLoginButton;
    [Outdated("Use partnerButtons")] public UIButton okLoginButton;
    [Outdated("Use partnerButtons")] public UIButton googleLoginButton;
    [Outdated("Use partnerButtons")] public UIButton kakaoLoginButton;
    public UILabel CurrentAuthLong;
    public UILabel ClientId;
    public UIButton logoutButton;
    public UIButton unregisterButton;
    public UITable table;
    public UIButton leaderBoardsButton;
    public GameObject loginButtonPanel;
    public GameObject logoutButtonPanel;
    /// <summary>
    /// Invoked at the start of every sync, before any button state is read.
    /// </summary>
    public Action callback;
    /// <summary>
    /// Order matters: GetAutoFocusButton picks the first entry.
    /// </summary>
    [Required]
    public List<PartnerLoginButton> partnerButtons = new List<PartnerLoginButton>();

    /// <summary>
    /// Assigned only by SetLevelConfig and read by OpenLeaderboards, which dereferences its
    /// levelParameters, so SetLevelConfig has to run before the leaderboards button is pressed.
    /// </summary>
    private LevelConfigAbstract currentLevel;

    /// <summary>
    /// Each of the four handlers switches to one partner, then resyncs so the panel reflects the
    /// new state.
    /// </summary>
    private void LoginWithFb()
    {
        Integration.SwitchPaymentSystem(PartnerKind.Facebook);
        SyncLoginButtons();
    }

    private void LoginWithOk()
    {
        Integration.SwitchPaymentSystem(PartnerKind.OkAndroid);
        SyncLoginButtons();
    }

    private void LoginWithGoogle()
    {
        Integration.SwitchPaymentSystem(PartnerKind.GooglePlus);
        SyncLoginButtons();
    }

    private void LoginWithKakao()
    {
        Integration.SwitchPaymentSystem(PartnerKind.Kakao);
        SyncLoginButtons();
    }

    private void OnGooglePlusAuthenticated(bool success)
    {
        Debug.Log("OnGooglePlusAuthenticated: " + success);
        SyncLoginButtons();
    }

    /// <summary>
    /// A null button is ignored; otherwise the button's active state follows the flag.
    /// </summary>
    private static void SyncButton(UIButton uiButton, bool showButton)
    {
        if (uiButton != null)
        {
            if (showButton)
            {
                NGUITools.SetActiveSelf(uiButton.gameObject, true);
            }
            else
            {
                NGUITools.SetActiveSelf(uiButton.gameObject, false);
            }
        }
    }

    internal void SyncLoginButtons()
    {
        if (callback != null)
            callback.Invoke();
        foreach (var partnerButton in partnerButtons)
        {
            // Each partner button is shown only when Auth allows a login with that button's
            // partner.
            SyncButton(partnerButton.GetComponent<UIButton>(), Auth.CanLoginWith(partnerButton.partner));
        }
        SyncButton(fbLoginButton, Auth.CanLoginWithFacebook());
        SyncButton(okLoginButton, Auth.CanLoginWithOk());
        SyncButton(googleLoginButton, Auth.CanLoginWithGoogle());
        SyncButton(kakaoLoginButton, Auth.CanLoginWithKakao());
        SyncButton(leaderBoardsButton, Integration.EnabledLeaderboards());
        SyncButton(logoutButton, Auth.CanLogout());
        SyncButton(unregisterButton, Auth.CanUnregister());
        if (CurrentAuthLong)
        {
            // The label key is built from the enum name. For example, PartnerKind.Facebook looks
            // up "PartnerKindFacebook", and that localized text fills the CurrentMembershipId
            // format.
            CurrentAuthLong.text = string.Format(Localization.Get("CurrentMembershipId"),
                                                 Localization.Get("PartnerKind" + Auth.GetCurrentPartnerKind()));
        }
        if (ClientId != null)
        {
            var clientId = The.paymentService.GetClientIdToDisplay();
            // A null or empty id shows "..." rather than a blank label.
            if (string.IsNullOrEmpty(clientId))
            {
                ClientId.text = "...";
            }
            else
            {
                ClientId.text = clientId;
            }
        }

        if (loginButtonPanel != null)
        {
            // Only one of the two panels is ever active after a sync. When the logout panel is
            // chosen, its child named "Logout" is hidden.
            if (Auth.CanLogin())
            {
                NGUITools.SetActiveSelf(loginButtonPanel, true);
                NGUITools.SetActiveSelf(logoutButtonPanel, false);
            }
            else
            {
                NGUITools.SetActiveSelf(loginButtonPanel, false);
                NGUITools.SetActiveSelf(logoutButtonPanel, true);

                if (logoutButtonPanel)
                {
                    var logoutButton = logoutButtonPanel.transform.FindChild("Logout");
                    if (logoutButton)
                    {
                        NGUITools.SetActiveSelf(logoutButton.gameObject, false);
                    }
                }
            }
        }

        if (table != null)
        {
            // Forces the table to recompute its layout after its children were shown or hidden
            // above.
            table.ForceReposition();
        }
    }

    void Start()
    {
        SyncLoginButtons();
    }

    void Awake()
    {
        foreach (var button in partnerButtons)
        {
            if (button != null)
            {
                // A fresh local per iteration gives each closure its own button, however the
                // foreach variable is scoped.
                var buttonCopy = button;
                // ManualAwake runs before the component's button field is read on the next line.
                buttonCopy.ManualAwake();
                EventDelegate.Set(button.button.onClick, () =>
                {
                    Debug.Log("Switch to " + buttonCopy.partner);
                    Integration.SwitchPaymentSystem(buttonCopy.partner);
                    SyncLoginButtons();
                });
            }
        }
        
        if (fbLoginButton != null) EventDelegate.Set(fbLoginButton.onClick, LoginWithFb);
        if (okLoginButton != null) EventDelegate.Set(okLoginButton.onClick, LoginWithOk);
        if (googleLoginButton != null) EventDelegate.Set(googleLoginButton.onClick, LoginWithGoogle);
        if (kakaoLoginButton != null) EventDelegate.Set(kakaoLoginButton.onClick, LoginWithKakao);
        if (leaderBoardsButton != null)
            EventDelegate.Set(leaderBoardsButton.onClick, OpenLeaderboards);

        if (logoutButton != null) EventDelegate.Set(logoutButton.onClick, Logout);
        if (unregisterButton != null) EventDelegate.Set(unregisterButton.onClick, Unregister);

        // Paired with the removal in OnDestroy. Without that removal, the static delegate would
        // keep calling into a destroyed instance.
        onChangeLoginState += SyncLoginButtons;
    }

    /// <summary>
    /// Both confirmations follow the same steps: a warning popup, then on Yes the Auth call, a
    /// resync, and a reload of the menu through ClosePopup. Choosing No does nothing here.
    /// </summary>
    private void Logout()
    {
        SmallItemPopup.ShowPopup(IconsHelper.Get(Icons.Warning, IconSize.Normal), Localization.Get("PopupTitleWarning"),
                                 Localization.Get("LogoutConfirmPopup"), Localization.Get("ConfirmButtonYes"),
                                 () =>
                                 {
                                     Auth.Logout();
                                     SyncLoginButtons();
                                     ClosePopup();
                                 },
                                 Localization.Get("ConfirmButtonNo"));
    }

    private void Unregister()
    {
        SmallItemPopup.ShowPopup(IconsHelper.Get(Icons.Warning, IconSize.Normal), Localization.Get("PopupTitleWarning"),
                                 Localization.Get("UnregisterConfirmPopup"), Localization.Get("ConfirmButtonYes"),
                                 () =>
                                 {
                                     Auth.Unregister();
                                     SyncLoginButtons();
                                     ClosePopup();
                                 },
                                 Localization.Get("ConfirmButtonNo"));
    }

    /// <summary>
    /// Reloads the menu scene through scenesLogic.
    /// </summary>
    void ClosePopup()
    {
        The.scenesLogic.LoadMenu();
    }


    void OnDestroy()
    {
        onChangeLoginState -= SyncLoginButtons;
    }

    #region Static API

    /// <summary>
    /// Refreshes the config panel and the leaderboard and achievement buttons, then every
    /// LoginButtons instance subscribed to onChangeLoginState.
    /// </summary>
    public static void SyncAllLoginButtons()
    {
        ConfigPanel.Sync();
        LeaderboardsButton.SyncInstance();
        AchievementsButton.SyncInstance();
        // The delegate is null when no LoginButtons instance is alive.
        if (onChangeLoginState != null)
            onChangeLoginState.Invoke();
    }

    #endregion
    
    public delegate void OnChangeLoginState();
    public static OnChangeLoginState onChangeLoginState;

    /// <summary>
    /// Hides the login controls and both panels. The leaderboards, logout and unregister buttons
    /// are left as they are, and the next sync restores everything.
    /// </summary>
    public void HideAllButtons()
    {
        foreach (var button in partnerButtons)
        {
            if (button != null)
            {
                NGUITools.SetActiveSelf(button.gameObject, false);
            }
        }

        if (fbLoginButton != null)
        {
            NGUITools.SetActiveSelf(fbLoginButton.gameObject, false);
        }
        if (googleLoginButton != null)
        {
            NGUITools.SetActiveSelf(googleLoginButton.gameObject, false);
        }
        if (okLoginButton != null)
        {
            NGUITools.SetActiveSelf(okLoginButton.gameObject, false);
        }
        if (kakaoLoginButton != null)
        {
            NGUITools.SetActiveSelf(kakaoLoginButton.gameObject, false);
        }
        if (loginButtonPanel != null)
        {
            NGUITools.SetActiveSelf(loginButtonPanel, false);
        }
        if (logoutButtonPanel != null)
        {
            NGUITools.SetActiveSelf(logoutButtonPanel, false);
        }
    }

    void OpenLeaderboards()
    {
        Debug.Log("Opening leaderboards for:" + currentLevel);
        Integration.ShowLeaderboard(currentLevel.levelParameters.campaign,
                                    currentLevel.levelParameters.index);
    }

    public void SetLevelConfig(LevelConfigAbstract levelConfig)
    {
        currentLevel = levelConfig;
    }

    /// <summary>
    /// The loop returns on its first element, so the result is the first partner button, then the
    /// Facebook button, then null.
    /// </summary>
    GameObject GetAutoFocusButton()
    {
        foreach (var button in partnerButtons)
        {
            return button.gameObject;
        }
        if (fbLoginButton != null)
            return fbLoginButton.gameObject;
        return null;
    }

    public void SetAutoFocus(IngamePopupGeneral ingamePopup)
    {
        #region Change Focus to Login
        // When no button is found, the popup's focus is left unchanged.
        var lb = GetAutoFocusButton();
        if (lb != null)
        {
            ingamePopup.SetAutoFocusButton(lb);
            AutoFocusButton.Set(lb);
        }
        #endregion
    }

    /// <summary>
    /// GetComponentsInChildren also searches this object and, by default, skips inactive children.
    /// The Contains check means repeated calls add nothing twice.
    /// </summary>
    public void FindAllPartnerButtons()
    {
        var buttons = gameObject.GetComponentsInChildren<PartnerLoginButton>();
        foreach (var button in buttons)
        {
            if (!partnerButtons.Contains(button))
            {
                partnerButtons.Add(button);
                Debug.Log("Added partner button: " + button.name, button.gameObject);
            }
        }
    }

    /// <summary>
    /// The fields are cleared even when a button already had a PartnerLoginButton, since
    /// ConvertButton then adds that component to the list, so each button is synced once, through
    /// partnerButtons.
    /// </summary>
    public void ConvertButtons()
    {
        ConvertButton(fbLoginButton);
        ConvertButton(okLoginButton);
        ConvertButton(googleLoginButton);
        ConvertButton(kakaoLoginButton);
        fbLoginButton = null;
        okLoginButton = null;
        googleLoginButton = null;
        kakaoLoginButton = null;
    }

    /// <summary>
    /// Adds a PartnerLoginButton to the same object, initializes it and adds it to the list once.
    /// It does not set the component's partner.
    /// </summary>
    void ConvertButton(UIButton button)
    {
        if (button != null)
        {
            var convertedButton = button.GetComponent<PartnerLoginButton>();
            if (convertedButton == null)
            {
                convertedButton = button.gameObject.AddComponent<PartnerLoginButton>();
                convertedButton.ManualAwake();
            }
            if (!partnerButtons.Contains(convertedButton))
            {
                partnerButtons.Add(convertedButton);
                Debug.Log("Added partner button: " + convertedButton.name, convertedButton.gameObject);
            }
        }
    }
}

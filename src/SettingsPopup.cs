/*
 * Runs the in-game settings popup: notification and message toggles, contact, version label, and
 * the quit, restart and main-menu actions. If this popup is missing, ShowPopup falls back to the
 * menu settings popup and then to a language picker. Init wires the buttons and reads the current
 * toggle states on every show. A subscription made in ManualAwake and removed in ManualOnDestroy
 * keeps the message toggle in step with state changes reported by the payment service.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class SettingsPopup : IngamePopup
{
    public UILabel currentVersion;
    public UIToggle pushNotificationToggle;
    public UIButton recieveMessagesButton;
    public UIToggle recieveMessagesToggle;
    public UIButton contactUsButton;

    protected override void ManualAwake()
    {
        base.ManualAwake();
        // The subscription lasts for the object's lifetime rather than one show, so state changes
        // reach the toggle whenever they happen.
        KakaoPaymentServiceUnity.onChangeBlockedMessagesState +=
            SyncBlockedMessagesFunction;
    }
    
    protected override void ManualOnDestroy()
    {
        base.ManualOnDestroy();
        // Unsubscribing here stops the static event from calling into a destroyed popup.
        KakaoPaymentServiceUnity.onChangeBlockedMessagesState -=
            SyncBlockedMessagesFunction;
    }
    
    public static bool PopupExists()
    {
        return PopupManager.PopupExists(typeof (SettingsPopup));
    }

    public static void ShowPopup(Action onClose = null)
    {
        if (PopupExists())
        {
            var popup = (SettingsPopup)PrefabLibrary.GetPreloadedPopup(typeof (SettingsPopup));
            popup.Init ();
            popup.onClose = onClose;
            popup.StartAnimation();
        }
        else if (MenuSettingsPopup.PopupExists())
        {
            global::MenuSettingsPopup.ShowPopup (onClose);
        }
        else
        {
            Debug.Log ("Popup not exists! SettingsPopup");
            LanguagePickerPopup.ShowPopup (onClose);
        }
    }
    
    public void OpenControlSettings()
    {
        KeyboardSettingsPopup.ShowPopup();
    }

    internal void Init()
    {
        if (contactUsButton != null)
        {
            EventDelegate.Set(contactUsButton.onClick,
                () => ContactUs());
        }
        
        if (pushNotificationToggle != null)
        {
            pushNotificationToggle.value = GlobalLogic.NotificationsEnabled();
            EventDelegate.Set(pushNotificationToggle.onChange,
                () => ToggleNotifications());
        }
        
        // The message toggle only displays the state; clicks go to its button, which asks the
        // service to toggle, and the toggle then refreshes through SyncBlockedMessagesFunction.
        if (recieveMessagesToggle != null)
        {
            recieveMessagesToggle.value = KakaoPaymentServiceUnity.MessagesEnabledByKakao();
            EventDelegate.Set(recieveMessagesButton.onClick,
                () => ToggleMessagesEnabled());
        }
        
        currentVersion.text = string.Format(Localization.Get("CurrentVersion"), The.config.Version);
    }
    
    private void ToggleMessagesEnabled()
    {
        KakaoPaymentServiceUnity.ToggleMessagesEnabled();
    }
    
    private void SyncBlockedMessagesFunction()
    {
        if (recieveMessagesToggle != null)
        {
            recieveMessagesToggle.value = KakaoPaymentServiceUnity.MessagesEnabledByKakao();
        }
    }
    
    private void ToggleNotifications()
    {
        // UIToggle.current is the toggle firing the change, so its new value is stored as 1 or 0.
        GlobalLogic.SetEnableNotifications(UIToggle.current.value ? 1 : 0);
    }
    
    private void ContactUs()
    {
        ReportBugPopup.ShowPopup();
    }

    public void QuitGame()
    {
        QuitMissionPopup.ShowPopup(The.levelAbstract);
    }

    public void QuitToMainMenu()
    {
        ConfirmPopup.ShowPopup (Localization.Get ("AreYouSureExitMainMenuDescr"), Localization.Get ("AreYouSureExitButton"), () =>
        {
            // Runs only after confirmation, ending the level as a manual loss and then loading the
            // menu.
            The.gameLogicAbstract.Lose(LostCondition.ManualLost, The.scenesLogic.LoadMenu);
        }
        , null);
    }
    
    public void RestartGame()
    {
        // Restart closes the popup and ends the level as a manual loss without asking for
        // confirmation, then replays.
        Close();
        The.gameLogicAbstract.Lose(LostCondition.ManualLost, The.scenesLogic.Replay);
    }
}

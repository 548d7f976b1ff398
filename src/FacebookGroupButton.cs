/*
 * Opens a fixed group page through Utils.OpenURL when clicked and manages its own visibility. Sync
 * runs once in Awake and again on every LoginButtons.onChangeLoginState event until OnDestroy
 * unsubscribes.
 */
using UnityEngine;

public class FacebookGroupButton :SimpleButton
{
    public UIButton facebookGroupButton;
    const string FacebookGroupUrl = "https://www.facebook.com/ExampleStudioPage";

    internal void DefaultFill()
    {
        if (facebookGroupButton == null)
        {
            facebookGroupButton = GetComponent<UIButton>();
        }
    }

    void Awake()
    {
        DefaultFill();
        if (facebookGroupButton == null)
        {
            Debug.LogError("No facebookGroupButton found!");
            return;
        }
        if (facebookGroupButton != null) {
            EventDelegate.Set(facebookGroupButton.onClick, () =>
                {
                    Utils.OpenURL(FacebookGroupUrl);
                });
        }
        Sync();
        LoginButtons.onChangeLoginState += Sync;
    }

    void OnDestroy()
    {
        LoginButtons.onChangeLoginState -= Sync;
    }

    void SyncVisibility()
    {
        if (facebookGroupButton == null)
        {
            Debug.LogError("No facebookGroupButton found!");
            return;
        }
        // The scene check takes priority: any game scene hides the button. Outside game scenes it
        // is shown only on Android, iPhone or the Windows editor.
        if (The.scenesLogic.IsGameScene())
        {
            NGUITools.SetActiveSelf(facebookGroupButton.gameObject, false);
        }
        else
        {
            if (Application.platform == RuntimePlatform.Android
                || Application.platform == RuntimePlatform.IPhonePlayer
                || Application.platform == RuntimePlatform.WindowsEditor)
            {
                NGUITools.SetActiveSelf(facebookGroupButton.gameObject, true);
            }
            else
            {
                NGUITools.SetActiveSelf(facebookGroupButton.gameObject, false);
            }
        }
    }

    protected override void Sync()
    {
        SyncVisibility();
    }
}

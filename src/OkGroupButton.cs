/*
 * Shows a button that opens a configured URL. It is visible only outside the game scene, only when
 * the URL is set, and only when the current partner is PartnerKind.Ok or PartnerKind.OkAndroid.
 * Visibility is recomputed at startup and on every LoginButtons login state change. The
 * subscription is removed in OnDestroy.
 */
using UnityEngine;

public class OkGroupButton : SimpleButton
{
    public UIButton okGroupButton;
    public string okGroupUrl = string.Empty;

    /// <summary>
    /// Falls back to the UIButton on the same object when none is assigned in the inspector.
    /// </summary>
    internal void DefaultFill()
    {
        if (okGroupButton == null)
            okGroupButton = GetComponent<UIButton>();
    }

    private void Awake()
    {
        DefaultFill();

        if (okGroupButton == null)
        {
            Debug.LogError("No okGroupButton found!");
        }
        else
        {
            if ((okGroupButton != null) && (okGroupUrl != string.Empty))
            {
                // The click handler is wired only when a URL is set. An empty URL leaves the
                // button with no action, and SyncVisibility keeps it hidden.
                EventDelegate.Set(okGroupButton.onClick, () => Utils.OpenURL(okGroupUrl)
                );
            }

            Sync();
            LoginButtons.onChangeLoginState += Sync;
        }
    }

    private void OnDestroy()
    {
        LoginButtons.onChangeLoginState -= Sync;
    }

    protected override void Sync()
    {
        SyncVisibility();
    }

    private void SyncVisibility()
    {
        if (okGroupButton == null)
        {
            Debug.LogError("No okGroupButton found!");
        }
        else
        {
            if (The.scenesLogic.IsGameScene())
            {
                NGUITools.SetActiveSelf(okGroupButton.gameObject, false);
            }
            else
            {
                if ((okGroupUrl != string.Empty) && 
                    ((Auth.GetCurrentPartnerKind() == PartnerKind.Ok) || 
                    (Auth.GetCurrentPartnerKind() == PartnerKind.OkAndroid)))
                    NGUITools.SetActiveSelf(okGroupButton.gameObject, true);
                else
                    NGUITools.SetActiveSelf(okGroupButton.gameObject, false);
            }
        }
    }
}

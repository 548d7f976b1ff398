/*
 * Drives the unlock button on a level requirements view and unlocks the level when it is pressed.
 * Sync hides the unlock button, stores the level, reads its requirements and points the click at
 * UnlockLevel. Subclasses can override Sync and DisableButton. The three helper methods give the
 * unlock button hidden, shown-but-disabled and shown-and-enabled states. Unlocking runs the
 * optional unlock action, then marks the level unlocked, saves, opens the difficulty selector and
 * reports the event.
 */
using UnityEngine;
using System;

public class LevelRequirementsButton : MonoBehaviour {
    public LevelRequirements levelRequirements;
    public UIButton UnlockButton;
    internal Action unlockAction;
    internal Action onCloseAction;
    internal LevelConfigAbstract currentLevelConfig;
    /**
     * Activate and deactivate buttons
     */
    public virtual void Sync(LevelConfigAbstract newCurrentLevelConfig) {
        // The unlock button starts hidden on every sync; a caller or override must choose a
        // visible state afterwards.
        HideUnlockButton();
        currentLevelConfig = newCurrentLevelConfig;
        levelRequirements = currentLevelConfig.GetRequirements();
        if (UnlockButton != null) {
            EventDelegate.Set(UnlockButton.onClick, UnlockLevel);
        }
        Debug.Log("Virtual sync:" + levelRequirements);
    }

    internal void HideButton() {
        Debug.Log("Disabling:" + name, gameObject);
        NGUITools.SetActive(gameObject, false);
    }

    public virtual void DisableButton() {
        Debug.Log("Virtual Hiding:" + name, gameObject);
    }

    /*
     * Button below, that applies action.
     */
    internal void HideUnlockButton() {
        if (UnlockButton != null) {
            UIUtils.SetEnabled(UnlockButton, false);
            NGUITools.SetActive(UnlockButton.gameObject, false);
        }
    }

    internal void DisableUnlockButton() {
        if (UnlockButton != null) {
            UIUtils.SetEnabled(UnlockButton, false);
            NGUITools.SetActive(UnlockButton.gameObject, true);
        }
    }

    internal void ShowAndEnableUnlockButton() {
        if (UnlockButton != null) {
            NGUITools.SetActive(UnlockButton.gameObject, true);
            UIUtils.SetEnabled(UnlockButton, true);
        }
    }

    internal void SetActions(Action newUnlockAction, Action newOnCloseAction) {
        unlockAction = newUnlockAction;
        onCloseAction = newOnCloseAction;
    }

    internal void UnlockLevel() {
        Debug.Log("UnlockLevel");
        if (unlockAction != null) {
            Debug.Log("unlockAction");
            unlockAction();
        }
        // Runs after unlockAction, so that action sees the level before ProgressLogic marks it
        // unlocked.
        UnlockLevelStatic(currentLevelConfig, onCloseAction);
    }
    private static void UnlockLevelStatic(LevelConfigAbstract currentLevelConfig, Action onClose) {
        Debug.Log("Unlock level static");
        ProgressLogic.UnlockLevel(currentLevelConfig.levelParameters.campaign, currentLevelConfig.levelParameters.index);
        // Progress is saved before the difficulty popup opens, with onCloseAction passed on as its
        // close callback.
        Saves.SaveProgress();
        DifficultySelectorPopup.ShowPopup(currentLevelConfig, onClose);
        Friends.ClearFriendsKeys();
        PassGateStat.ReportPassGateStat(currentLevelConfig.levelParameters.indexTotal.ToString(), Wealth.Get(WealthType.RUBIES), 0, Wealth.Get(WealthType.RUBIES));
    }

    /// <summary>
    /// Needs an earlier Sync, because it repeats it with the stored level.
    /// </summary>
    internal void ReSync() {
        Sync(currentLevelConfig);
    }
}

/*
 * Wires a click to Utils.ToggleFullscreen and keeps the control in step with the fullscreen state.
 * It is shown only when The.setup.allowFullScreen is set, and Sync runs in Awake and on each
 * OnEnable.
 */
using UnityEngine;

public class FullscreenButton : SimpleButton
{
    public UIButton fullscreenButton;
    public UIToggle fullscreenCheckbox;

    internal void DefaultFill()
    {
        if (fullscreenButton == null)
        {
            fullscreenButton = GetComponent<UIButton>();
        }
        if (fullscreenCheckbox == null)
        {
            fullscreenCheckbox = GetComponent<UIToggle>();
        }
    }
    void Awake()
    {
        DefaultFill();
        if (fullscreenButton == null)
        {
            Debug.LogError("No fullscreenButton found!");
            return;
        }
        EventDelegate.Set(fullscreenButton.onClick, Utils.ToggleFullscreen);
        Sync();
    }
    void SyncVisibility()
    {
        NGUITools.SetActiveSelf(gameObject, The.setup.allowFullScreen);
    }
    void OnEnable()
    {
        Sync();
    }
    /// <summary>
    /// A UIToggle on the object takes precedence and its value mirrors fullscreen. Only without one
    /// is the button sprite swapped: minimize while fullscreen, maximize otherwise.
    /// </summary>
    public void SyncFullScreen()
    {
        // Change to UIToggle if checkbox = true
        if (fullscreenCheckbox != null)
        {
            fullscreenCheckbox.value = Utils.IsFullscreen();
        }
        else if (fullscreenButton != null)
        {
            if (Utils.IsFullscreen())
            {
                SdUtils.SetSpriteName(fullscreenButton.transform, "minimize");
            }
            else
            {
                SdUtils.SetSpriteName(fullscreenButton.transform, "maximize");
            }
        }
    }

    protected override void Sync()
    {
        SyncVisibility();
        SyncFullScreen();
    }
}

/*
 * Screenshot button, visible only when the setup allows screenshots. A click first hides the
 * config panel's second level, then captures through GuiBase.
 */
using UnityEngine;

public class ScreenShotButton : SimpleButton
{
    public UIButton screenshotButton;

    internal void DefaultFill()
    {
        if (screenshotButton == null)
            screenshotButton = GetComponent<UIButton>();
    }

    private void Awake()
    {
        DefaultFill();

        if (screenshotButton == null)
        {
            Debug.LogError("No screenshotButton found!");
        }
        else
        {
            // Visibility is synced only when a button was found; otherwise the object keeps its
            // placed state.
            EventDelegate.Set(screenshotButton.onClick, TakeScreenshot);
            Sync();
        }
    }

    private void TakeScreenshot()
    {
        Debug.Log("Virubajem pauzu!");
        ConfigPanel.instance.HideSecondLevel(true);

        GuiBase.TakeScreenshot();
    }

    private void SyncVisibility()
    {
        NGUITools.SetActiveSelf(gameObject, The.setup.allowScreenShots);
    }

    protected override void Sync()
    {
        SyncVisibility();
    }
}

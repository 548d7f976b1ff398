/*
 * Opens TutorialPopup on click, and from Start shows itself only when TutorialPopup.PopupExists
 * returns true.
 */
using UnityEngine;

public class HelpButton : SimpleButton
{
    public UIButton helpButton;

    internal void DefaultFill()
    {
        if (helpButton == null)
        {
            helpButton = GetComponent<UIButton>();
        }
    }

    void Awake()
    {
        DefaultFill();
        if (helpButton == null)
        {
            Debug.LogError("No helpButton found!");
            return;
        }
        // Awake returns before this line when no UIButton is found, leaving the click unwired.
        EventDelegate.Set(helpButton.onClick, ShowTutorialPopup);
    }

    void Start()
    {
        Sync();
    }
    void ShowTutorialPopup()
    {
        TutorialPopup.ShowPopup();
    }

    void SyncVisibility()
    {
        NGUITools.SetActiveSelf(gameObject, TutorialPopup.PopupExists());
    }

    protected override void Sync()
    {
        SyncVisibility();
    }
}

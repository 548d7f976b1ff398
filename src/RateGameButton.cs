/*
 * Button shown only when RateGamePopup reports that a popup exists, checked once in Start. A click
 * opens that popup.
 */
using UnityEngine;

public class RateGameButton : SimpleButton
{
    internal void DefaultFill()
    { }

    private void Awake()
    {
        DefaultFill();
    }

    private void Start()
    {
        Sync();
    }

    private void SyncVisibility()
    {
        NGUITools.SetActiveSelf(gameObject, RateGamePopup.PopupExists());
    }

    private void OnClick()
    {
        RateGamePopup.ShowPopup(null);
    }

    protected override void Sync()
    {
        SyncVisibility();
    }
}

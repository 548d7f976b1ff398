/*
 * Button shown only while ads are currently shown. A click opens the shop focused on ad removal,
 * and Remove hides the button at once.
 */
using UnityEngine;

public class RemoveAdsButton : SimpleButton
{
    internal void DefaultFill()
    { }

    void Awake()
    {
        DefaultFill();
        Sync();
    }

    private void SyncVisibility()
    {
        if (ZenmerexHelper.ShowAdsNow())
        {
            NGUITools.SetActiveSelf(gameObject, true);
        }
        else
        {
            NGUITools.SetActiveSelf(gameObject, false);
        }
    }

    protected override void Sync()
    {
        SyncVisibility();
    }

    public  void Remove()
    {
        NGUITools.SetActiveSelf(gameObject, false);
    }
    private void OnClick()
    {
        Debug.Log("Show NoAdsPopup popup from Button");
        PopupManager.OpenShop(ShopFocusType.RemoveAds, null);
    }

    /// <summary>
    /// Opens the store search through the first link. If that call throws, the second link is
    /// opened through Utils.OpenURL instead.
    /// </summary>
    public void MoreGames()
    {
        try
        {
            Application.OpenURL("market://search?q=pub:Example+Studio");
        }
        catch
        {
            Utils.OpenURL("https://play.google.com/store/apps/dev?id=0000000000000000000");
        }

    }
}

/*
 * Shows itself only when ZenmerexHelper.ShowMoreGames returns true, checked in Awake; Remove hides
 * it. MoreGames first tries a store link through Application.OpenURL. If that call throws, it
 * opens a web link through Utils.OpenURL instead.
 */
using UnityEngine;

public class MoreGamesButton : SimpleButton
{
    internal void DefaultFill()
    {
    }
    void Awake()
    {
        DefaultFill();
        Sync();
    }
    void SyncVisibility()
    {
        if (ZenmerexHelper.ShowMoreGames())
        {
            NGUITools.SetActiveSelf(this.gameObject, true);
        }
        else
        {
            NGUITools.SetActiveSelf(this.gameObject, false);
        }
    }

    protected override void Sync()
    {
        SyncVisibility();
    }
    public void Remove() {
        NGUITools.SetActiveSelf(this.gameObject, false);
    }

    void OnClick()
    {
        Debug.Log("Opening More Games!");
        MoreGames();
    }

    public void MoreGames()
    {
        try
        {
            Application.OpenURL("market://search?q=pub:Example+Studio");
        }
        catch
        {
            Utils.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
        }
    }
}

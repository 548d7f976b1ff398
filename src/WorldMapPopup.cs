/*
 * Shows the world map for a campaign, defaulting to the highest unlocked one. When no world map
 * popup prefab exists, it loads the world map scene instead. Otherwise it reuses the preloaded
 * popup and initializes the map before setting the campaign and animating it open.
 */
using System;
using UnityEngine;

public class WorldMapPopup : IngamePopup
{
    public WorldMapSimpleScript worldMapSimple;

    public static bool PopupExists()
    {
        return PopupManager.PopupExists(typeof(WorldMapPopup));
    }

    public static void ShowPopup(Action onClose = null)
    {
        Campaign campaign = ProgressLogic.GetMaxUnlockedCampaign();
        ShowPopup(campaign, onClose);
    }

    public static void ShowPopup( Campaign campaign, Action onClose = null )
    {
        if ( !PopupExists() )
        {
            Debug.LogWarning( "Showing WorldMap for campaign: " + campaign + string.Empty );
            The.scenesLogic.LoadWorldMapScene( campaign );
            // Returning here keeps the popup path from running once the scene load has started.
            return;
        }

        WorldMapPopup popup = PrefabLibrary.GetPreloadedPopup( typeof(WorldMapPopup) ) as WorldMapPopup;
        popup.onClose = onClose;
        popup.Init();
        popup.SetCampaign( campaign );
        popup.StartAnimation();
    }

    private void SetCampaign( Campaign campaign )
    {
        worldMapSimple.SetCampaign( campaign );
    }

    private void Init()
    {
        worldMapSimple.Init();
    }
}

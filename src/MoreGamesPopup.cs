/*
 * Builds a "more games" popup from house-ad banners. Banners are loaded one index at a time
 * through a callback chain. The chain stops when a null info arrives, or in the first callback
 * after three games are stored. The popup then animates in and creates a button for each stored
 * game that is not installed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MoreGamesPopup : IngamePopup {
    public MoreGamesPopupButton gameButtonPrefab;
    public GameObject loading;

    List<KeyValuePair<HouseAdInfo, int>> games;

    public static bool PopupExists() {
        return PopupManager.PopupExists(typeof(MoreGamesPopup));
    }

    public static void ShowPopup() {
        if (PopupExists()) {
            MoreGamesPopup instance = PrefabLibrary.GetPreloadedPopup(typeof(MoreGamesPopup)) as MoreGamesPopup;
            instance.Init();
            Debug.Log("MoreGamesPopup");
        } else {
            Debug.LogWarning("MoreGamesPopup not found!");
        }
    }

    private void Init() {
        // The shared counter is reset here because it numbers only the buttons created in this
        // showing.
        MoreGamesPopupButton.totalCount = 0;

        games = new List<KeyValuePair<HouseAdInfo, int>>();
        VgHouseAdsManager.LoadBannerAndProcess(0, FetchGameInfo);
    }

    private void FetchGameInfo(HouseAdInfo info, int index) 
    {        
        // Each stored game triggers a request for the next index, so the popup opens in the
        // callback that ends the chain.
        if (info != null && games.Count < 3) 
        {
            games.Add(new KeyValuePair<HouseAdInfo, int>(info, index));
            VgHouseAdsManager.LoadBannerAndProcess(index + 1, FetchGameInfo);
        } else {
            StartAnimation();

            foreach (var item in games) 
            {
                LoadNextGame(item.Key, item.Value);
            }
        }
    }
		
		private void LoadNextGame(HouseAdInfo info, int i)
		{
			if (info == null)
			{
				return;
			}
			
			// Installed games are skipped without using a layout index, so shown buttons stay
			// contiguous.
			if (!info.isInstalled) {
				MoreGamesPopupButton.totalCount += 1;
				MoreGamesPopupButton item = NGUITools.AddChild(gameButtonPrefab.gameObject.transform.parent.gameObject, gameButtonPrefab.gameObject).GetComponent<MoreGamesPopupButton>();
				item.Init(info, MoreGamesPopupButton.totalCount - 1);
			}
		}
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The world map scene's root: keeps its scroll bars and the map's camera in step, finds level
/// buttons on the map and puts the player's and the friends' faces on them.
/// </summary>
public class WorldMapLogic : MonoBehaviour, IResourcesListener
{
	static WorldMapLogic instance;

	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;
	public bool scrollToLevelOnClick = true;
	public FriendButtonUnity friendButtonPrefab;

	/// <summary>
	/// Set while the map itself writes the bars, so their change does not scroll the map back.
	/// </summary>
	internal bool ignoreCallbacks;

	public static WorldMapLogic GetInstance()
	{
		return instance;
	}

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		if (horizontalScrollBar != null)
		{
			EventDelegate.Set(horizontalScrollBar.onChange, OnScrollBarChanged);
		}
		if (verticalScrollBar != null)
		{
			EventDelegate.Set(verticalScrollBar.onChange, OnScrollBarChanged);
		}
		ResizeScreen();
		LevelButtonNew.ClearFriendsOnMap();
		UpdateResources();
		GuiBase.AddResourceListener(this);
	}

	void OnDestroy()
	{
		GuiBase.RemoveResourceListener(this);
		if (instance == this)
		{
			instance = null;
		}
	}

	public static void SetHorizontalScrollValue(float value)
	{
		if (instance != null && instance.horizontalScrollBar != null)
		{
			instance.horizontalScrollBar.value = value;
		}
	}

	public static void SetVerticalScrollValue(float value)
	{
		if (instance != null && instance.verticalScrollBar != null)
		{
			instance.verticalScrollBar.value = value;
		}
	}

	void OnScrollBarChanged()
	{
		if (ignoreCallbacks || CampaignMapUnity.instance == null)
		{
			return;
		}
		float? x = horizontalScrollBar != null ? horizontalScrollBar.value : (float?)null;
		float? y = verticalScrollBar != null ? 1f - verticalScrollBar.value : (float?)null;
		CampaignMapUnity.instance.SetScrollPercent(x, y, false);
	}

	public void ResizeScreen()
	{
		if (CampaignMapUnity.instance != null)
		{
			CampaignMapUnity.instance.Resize();
		}
	}

	/// <summary>
	/// The player and each friend stand on the button of the furthest level their scores reach;
	/// a friend's scores come with the friend's info from the server.
	/// </summary>
	public void UpdateResources()
	{
		FriendInfo me = Friends.GetMyInfo();
		if (me != null)
		{
			PlaceFriend(me, true);
		}
		foreach (FriendInfo friend in Friends.GetFriends())
		{
			friend.GetAdditionalData((response, friendInfo) => PlaceFriend(friendInfo, false));
		}
	}

	void PlaceFriend(FriendInfo friendInfo, bool thisIsMe)
	{
		if (friendInfo.friendInfoResponse == null || friendInfo.friendInfoResponse.campaigns == null)
		{
			return;
		}
		int totalIndex = The.campaigns.GetMaxTotalIndexFromListWithLevels(friendInfo.friendInfoResponse.campaigns.levels);
		LevelButtonNew button = GetLevelButton(CampaignLevelIndex.GetCampaignLevelIndex(totalIndex), 0);
		if (button != null)
		{
			button.AddFriend(friendButtonPrefab, friendInfo, false, thisIsMe);
		}
	}

	public void AnimateListener()
	{
	}

	public ResourceType GetResourceType()
	{
		return ResourceType.Friends;
	}

	public LevelButtonNew GetLevelButton(CampaignLevelIndex campaignLevelIndex, int subIndex)
	{
		var buttons = CampaignMapUnity.instance != null
			? CampaignMapUnity.instance.GetLevelButtonList()
			: new List<LevelButtonNew>(FindObjectsOfType<LevelButtonNew>());
		return LevelButtonNew.FindButtonByClosestIndex(campaignLevelIndex, subIndex, buttons);
	}
}

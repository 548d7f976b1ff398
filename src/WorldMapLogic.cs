using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The world map scene's root: keeps its scroll bars and the map's camera in step and finds level
/// buttons on the map.
/// </summary>
public class WorldMapLogic : MonoBehaviour
{
	static WorldMapLogic instance;

	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;
	public bool scrollToLevelOnClick = true;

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
	}

	void OnDestroy()
	{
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

	public LevelButtonNew GetLevelButton(CampaignLevelIndex campaignLevelIndex, int subIndex)
	{
		var buttons = CampaignMapUnity.instance != null
			? CampaignMapUnity.instance.GetLevelButtonList()
			: new List<LevelButtonNew>(FindObjectsOfType<LevelButtonNew>());
		return LevelButtonNew.FindButtonByClosestIndex(campaignLevelIndex, subIndex, buttons);
	}
}

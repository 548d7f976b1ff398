using System;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

/// <summary>
/// Loads the shipped level configs into The.campaigns once per run and applies the server's
/// level patches. Resources/Levels/Campaigns lists the campaigns (CampaignConfig JSON) and
/// Resources/Levels/&lt;Campaign&gt;/&lt;index&gt; holds each level as LevelConfig JSON. The levels
/// live as LevelConfig components under this object, which survives scene loads.
/// </summary>
public class AllLevels : MonoBehaviour
{
	public static AllLevels instance;

	/// <summary>
	/// Highest patch version applied so far; sent with the next patch request.
	/// </summary>
	static int patchVersion;

	public static void InitializeLevels()
	{
		if (instance != null)
		{
			return;
		}
		var root = new GameObject("AllLevels");
		DontDestroyOnLoad(root);
		instance = root.AddComponent<AllLevels>();

		if (The.campaigns == null)
		{
			The.campaigns = new Campaigns();
		}
		The.campaigns.Clear();

		var list = Resources.Load<TextAsset>("Levels/Campaigns");
		if (list == null)
		{
			Debug.LogError("Levels/Campaigns not found in Resources");
			return;
		}
		foreach (var entry in JSONArray.Parse(list.text))
		{
			var campaignConfig = CampaignConfig.DeserializeJson(entry.Obj);
			if (campaignConfig == null || campaignConfig.campaign == Campaign.None)
			{
				continue;
			}
			if (!The.config.campaignInfo.ContainsKey(campaignConfig.campaign))
			{
				The.config.campaignInfo[campaignConfig.campaign] = campaignConfig;
			}
			for (int index = 1; index <= campaignConfig.levelCount; index++)
			{
				var level = LoadLevel(root.transform, campaignConfig.campaign, index);
				if (level != null)
				{
					The.campaigns.Set(campaignConfig.campaign, index, level);
				}
			}
		}

		foreach (var level in The.campaigns.GetAllLevels())
		{
			if (level != null)
			{
				level.levelParameters.indexTotal = CampaignLevelIndex.GetLevelNumber(level.levelParameters.campaign, level.levelParameters.index);
			}
		}
	}

	static LevelConfig LoadLevel(Transform parent, Campaign campaign, int index)
	{
		var path = "Levels/" + campaign + "/" + index;
		var text = Resources.Load<TextAsset>(path);
		if (text == null)
		{
			Debug.LogError("Level config not found: " + path);
			return null;
		}
		var levelObject = new GameObject(campaign + " " + index);
		levelObject.transform.parent = parent;
		var level = levelObject.AddComponent<LevelConfig>();
		try
		{
			LevelConfig.Deserialize(text.text, level);
		}
		catch (Exception e)
		{
			Debug.LogError("Broken level config " + path + ": " + e);
			Destroy(levelObject);
			return null;
		}
		// The file's place decides the level, whatever its JSON says.
		level.SetCampaignIndex(campaign, index);
		return level;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	/// <summary>
	/// Asks the server for patches to the loaded levels and applies the newer ones: moves, time
	/// and patch version.
	/// </summary>
	public void OnConnectedToServer()
	{
		var versions = new Dictionary<int, List<int>>();
		foreach (var level in The.campaigns.GetAllLevels())
		{
			if (level == null) continue;
			var campaign = (int)level.levelParameters.campaign;
			if (!versions.ContainsKey(campaign))
			{
				versions[campaign] = new List<int>();
			}
			versions[campaign].Add(level.levelParameters.index);
		}

		Server.SendPostRequest(LevelConfigPatchRequest.CreateRequest(GlobalSetup.gameId, versions, patchVersion), request =>
		{
			try
			{
				var response = WWWRequestEncoder.DecodeResponse(request, LevelConfigPatchResponse.Deserialize);
				if (response != null)
				{
					ApplyPatches(response);
				}
			}
			catch (Exception e)
			{
				Debug.LogError("Level patches not applied: " + e);
			}
		});
	}

	static void ApplyPatches(LevelConfigPatchResponse response)
	{
		if (response.levels != null)
		{
			foreach (var patch in response.levels)
			{
				if (patch == null) continue;
				var level = The.campaigns.GetLevelByIndex(patch.campaign, patch.level, false);
				if (level == null || patch.patchVersion <= level.patchVersion) continue;
				level.MoveLimit = patch.moves;
				level.TimeLimit = patch.time;
				level.patchVersion = patch.patchVersion;
				Debug.Log("Level patched: " + patch.campaign + " #" + patch.level + " v" + patch.patchVersion);
			}
		}
		patchVersion = Mathf.Max(patchVersion, response.patchVersion);
	}
}

/*
 * Tutorial popup variant that holds one child prefab per TutorialKind. The kind list builds a
 * lookup used by HasTutorialKind. Selecting a kind activates the matching child and deactivates
 * all others.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TutorialPrefabConfig 
{
	public TutorialKind kind;
	
	public GameObject prefab;
}

/**
 * Universal tutorial screen creates a popup based on given kind of tutorial.
 * Configuration is based on so called TutorialKind 
 */ 
public class TutorialScreenUniversal : TutorialScreen
{
	public List<TutorialPrefabConfig> prefabs;

	private Dictionary<TutorialKind, GameObject> prefabsDict;

	public void CheckDict()
	{
		// Built lazily on the first query and never rebuilt, so later changes to prefabs are not
		// seen here; Dictionary.Add throws if a kind is listed twice.
		if (prefabsDict == null)
		{
			prefabsDict = new Dictionary<TutorialKind, GameObject>();

			foreach (TutorialPrefabConfig config in prefabs)
			{
				prefabsDict.Add(config.kind, config.prefab);
			}
		}
	}

	public override bool HasTutorialKind(TutorialKind tutorialKind)
	{
		CheckDict();

		return prefabsDict.ContainsKey(tutorialKind);
	}
	
	public override void SetTutorialKind(TutorialKind tutorialKind)
	{
		foreach (TutorialPrefabConfig config in prefabs)
		{
			// Shows and hides in one pass, so the previously selected child is turned off without
			// a separate CloseAll call.
			NGUITools.SetActiveSelf(config.prefab, config.kind == tutorialKind);
		}
	}
	
	protected override void CloseAll()
	{	
		foreach(TutorialPrefabConfig config in prefabs)
		{
			NGUITools.SetActiveSelf(config.prefab, false);
		}
	}
}

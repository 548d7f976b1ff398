/*
 * Holds prefab references assigned in the inspector for the match-3 board and maps game kinds to
 * them. Awake publishes the component through the static instance field. Callers then ask
 * GetPrefab for a cell or item prefab, and most colored items come from an array indexed by the
 * numeric ColorKind value. Jelly and creme lookups fall back to single legacy fields when their
 * arrays are too short. GetIntegrityCheckError walks the main arrays with IsFilled and reports the
 * first gap it finds.
 */
using System;

using UnityEngine;

public class GamePrefabs : GamePrefabsAbstract
{
	/// <summary>
	/// Set in Awake, so if several GamePrefabs components awaken, the last one to do so stays here.
	/// </summary>
	public static GamePrefabs instance;

	[Header ("Match3")]
	public GameObject[] playingObjectBackPrefab;
	/// <summary>
	/// Indexed by (int)ColorKind in GetPrefab, so element order must follow the enum's numeric
	/// values, and the integrity check expects at least 7 entries.
	/// </summary>
	public GameObject[] playingObjectPrefabs;
	public GameObject[] fantikPrefabs;
	public GameObject[] horizontalPrefabs;
	public GameObject[] verticalPrefabs;
	public GameObject[] Harvest;
	public GameObject universalPlayingObjectPrefab;
	public GameObject jokerCandy;
	public GameObject[] chocolatePrefabs;
	public GameObject[] chocolateGenerator;
	public GameObject[] bonusTimeCandyPrefabs;
	public GameObject[] bonusMoveCandyPrefabs;
	public GameObject dummyCandy;
	public GameObject goldCandy;
	public GameObject negativeCandy;

	public ColorKind[] excludedColors;
	
	[Header ("Obsolete: use jelly[0]")]
	[Outdated ("use jelly[0]")]
	public GameObject jellyPrefab;

	[Header ("Obsolete: use jelly[1]")]
	[Outdated ("use jelly[1]")]
	public GameObject doubleJellyPrefab;
	
	/// <summary>
	/// Slots 0 to 3 serve CellKind.Jelly1 to Jelly4, and the integrity check requires all four to
	/// be set.
	/// </summary>
	public GameObject[] jelly;

	/// <summary>
	/// Slots 0 to 3 serve ItemKind.Creme1 to Creme4, with creme[0] and creme[1] falling back to
	/// Jelly3Prefab and Jelly4Prefab when the array is shorter.
	/// </summary>
	public GameObject[] creme;

	[Header ("Obsolete: use creme[0]")]
	[Outdated ("use creme[0]")]
	public GameObject Jelly3Prefab;

	[Header ("Obsolete: use creme[1]")]
	[Outdated ("use creme[1]")]
	public GameObject Jelly4Prefab;
	
	public GameObject movingJellyPrefab;
	public GameObject cagePrefab;
	public GameObject Collector;
	
	public GameObject tutorialFade;
	public GameObject tutorialFinger;
	public GameObject tutorialBoosterFinger;
	
	public GameObject[] Cake;
	/// <summary>
	/// Indexed by the ColorKind value minus 100 for ItemKind.BonusBooster.
	/// </summary>
	public GameObject[] BoosterCandies;
	public GameObject teleportIn;
	public GameObject teleportOut;
	
	/// <summary>
	/// Indexed by (int)GravityDirection in GetGravity.
	/// </summary>
	public GameObject[] gravityPrefabs;
	public GameObject megaCandyCreation;
	public GameObject megaCandyExplosion;
	public GameObject fantik1Explosion;
	public GameObject fantik2Explosion;

	public GameObject horWavePrefab;
	public GameObject verWavePrefab;
	public GameObject horWideWavePrefab;
	public GameObject verWideWavePrefab;
	public GameObject electricFieldPrefab;
	
	public GameObject starParticles;
	public GameObject jellyParticles;
	public GameObject chocolateParticles;
	public GameObject smokeParticles;
	
	public GameObject candySelection;
	
	public Shader ObjectsShader;
	
	public GameObject passable;
	public GameObject notAvailable;
	public GameObject generatorOn;
	public GameObject generatorOff;
	public CornersPrefab cornersPrefab;
	public GameObject wall;
	public GameObject wallHorizontal;
	
	public GameObject changeling;
	public GameObject[] bomb;
	
	public GameObject cakeParticles;
	
	public GameObject candySelectMe;
	public GameObject linePrefab;

	[Header ("Milk Monsters")]
	public Texture2D inputGateEditor;
	public Texture2D outputGateEditor;
	public GameObject inputGate;
	public GameObject outputGate;
	public GameObject[] checkpoints;

	protected override void Awake()
	{
		// Base setup runs before the static instance is published.
		base.Awake ();
		instance = this;
	}

	/// <summary>
	/// Returns null for Normal cells, which get no overlay prefab, and also returns null for
	/// unknown kinds after logging them. Jelly1 and Jelly2 use the jelly array when it is long
	/// enough and otherwise use jellyPrefab or doubleJellyPrefab. Jelly3 and Jelly4 have no
	/// fallback. For example, with jelly holding one element, Jelly1 returns jelly[0] and Jelly2
	/// returns doubleJellyPrefab.
	/// </summary>
	public GameObject GetPrefab (CellKind cellKind, bool assert = true)
	{
		switch (cellKind)
		{
		case CellKind.Normal: return null;
		case CellKind.Jelly1: return (jelly != null && jelly.Length > 0) ? jelly[0] : jellyPrefab;
		case CellKind.Jelly2: return (jelly != null && jelly.Length > 1) ? jelly[1] : doubleJellyPrefab;
		case CellKind.Jelly3: return (jelly != null && jelly.Length > 2) ? jelly[2] : null;
		case CellKind.Jelly4: return (jelly != null && jelly.Length > 3) ? jelly[3] : null;
		case CellKind.MovingJelly: return movingJellyPrefab;
		default: Debug.Log ("No cellKind " + cellKind); return null;
		}
	}

	/// <summary>
	/// Colored kinds pass the color as an array index, so ColorKind.None only works where the array
	/// accepts its numeric value. Joker, Mega, Dummy and Gold ignore color.
	/// </summary>
	public GameObject GetPrefab (ItemKind itemKind, ColorKind color = ColorKind.None, bool assert = true)
	{
		switch (itemKind)
		{
		case ItemKind.None: return null;
		case ItemKind.Normal: return playingObjectPrefabs.GetArrayElement ((int)color, assert);
		case ItemKind.Bomb: return bomb.GetArrayElement ((int)color, assert);
		case ItemKind.BonusTurn: return bonusMoveCandyPrefabs.GetArrayElement ((int)color, assert);
		case ItemKind.BonusTime: return bonusTimeCandyPrefabs.GetArrayElement ((int)color, assert);
		case ItemKind.Joker: return jokerCandy;
		case ItemKind.Mega: return universalPlayingObjectPrefab;
		// Picks a direction at random. When The.gameLogic is null the horizontal prefab is always
		// used; otherwise a RandomRange(0, 2) result of 0 gives vertical and any other result
		// gives horizontal.
		case ItemKind.LineCandy: return (The.gameLogic != null && The.gameLogic.RandomRange (0, 2) == 0) ? GetPrefab (ItemKind.LineVertical, color, assert) : GetPrefab (ItemKind.LineHorizontal, color, assert);
		case ItemKind.LineVertical: return verticalPrefabs.GetArrayElement ((int)color, assert);
		case ItemKind.LineHorizontal: return horizontalPrefabs.GetArrayElement ((int)color, assert);
		case ItemKind.Fantik: return fantikPrefabs.GetArrayElement ((int)color, assert);
		case ItemKind.Harvest: return Harvest.GetArrayElement ((int)color, assert);
		case ItemKind.Cake: return Cake.GetArrayElement ((int)color, assert);
		// Booster colors are offset by 100 and clamped to the last booster. With three boosters,
		// color 101 gives index 1, and color 105 gives min(5, 2) = 2.
		case ItemKind.BonusBooster: int index = Mathf.Min ((int)color - 100, BoosterCandies.Length - 1); return BoosterCandies.GetArrayElement (index, assert);
		// Chocolate and its generator ignore color and take a random entry from their array.
		case ItemKind.Chocolate: return chocolatePrefabs.GetRandomArrayElement (assert);
		case ItemKind.ChocolateGenerator: return chocolateGenerator.GetRandomArrayElement (assert);
		case ItemKind.Dummy: return dummyCandy;
		case ItemKind.Creme1: return (creme != null && creme.Length > 0) ? creme[0] : Jelly3Prefab;
		case ItemKind.Creme2: return (creme != null && creme.Length > 1) ? creme[1] : Jelly4Prefab;
		case ItemKind.Creme3: return (creme != null && creme.Length > 2) ? creme[2] : null;
		case ItemKind.Creme4: return (creme != null && creme.Length > 3) ? creme[3] : null;
		case ItemKind.Gold: return goldCandy;
		default: return null;
		}
	}

	public GameObject GetGravity (GravityDirection gravityDirection, bool assert = true)
	{
		return Utils.GetArrayElement (gravityPrefabs, (int)gravityDirection, assert);
	}
	
	/// <summary>
	/// Returns null when arr has at least maxLength entries and none of them is null; otherwise it
	/// returns a message for the first problem found. A longer array passes the length test, but
	/// every element, including the extras, must still be non-null. For example, a jelly array of
	/// length 3 gives "jelly length != 4".
	/// </summary>
	public string IsFilled (GameObject[] arr, int maxLength, string element)
	{
		if (arr.Length < maxLength)
			return string.Format ("{0} length != {1}", element, maxLength);
		
		for (int i = 0; i < arr.Length; i++)
			if (arr[i] == null)
				return string.Format ("{0}[{1}] = null", element, i);
		
		return null;
	}
	
	/// <summary>
	/// Runs the checks in a fixed order and returns the first failure message, or null when every
	/// array passes. The required counts are 4 for jelly and creme, 7 for each colored candy array,
	/// 3 for Harvest, and at least 1 for the chocolate, generator and Cake arrays.
	/// </summary>
	public string GetIntegrityCheckError ()
	{
		string s = null;
		
		if ((s = IsFilled (jelly, 4, "jelly")) != null) return s;
		if ((s = IsFilled (creme, 4, "creme")) != null) return s;

		if ((s = IsFilled (playingObjectPrefabs, 7, "playingObjectPrefabs")) != null) return s;
		if ((s = IsFilled (fantikPrefabs, 7, "fantikPrefabs")) != null) return s;
		if ((s = IsFilled (horizontalPrefabs, 7, "horizontalPrefabs")) != null) return s;
		if ((s = IsFilled (verticalPrefabs, 7, "verticalPrefabs")) != null) return s;
		if ((s = IsFilled (Harvest, 3, "Harvest")) != null) return s;
		
		if ((s = IsFilled (chocolatePrefabs, 1, "chocolatePrefabs")) != null) return s;
		if ((s = IsFilled (chocolateGenerator, 1, "chocolateGenerator")) != null) return s;
		if ((s = IsFilled (Cake, 1, "Cake")) != null) return s;

		return null;
	}
}

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The graphics quality level: detected from the screen while autotune is on, otherwise the
/// player's saved choice. Setting a level refreshes the scene's InversedQualityGroups.
/// </summary>
public static class QualityDetection
{
	const string LevelKey = "QualityLevel";
	const string AutotuneKey = "QualityAutotune";

	/// <summary>
	/// The level in effect this run; -1 until first read or set.
	/// </summary>
	private static int appliedLevel = -1;

	public static List<Quality> GetAllowedQualityLevels()
	{
		return new List<Quality>((Quality[])Enum.GetValues(typeof(Quality)));
	}

	public static string Localize(Quality quality)
	{
		return Localization.Get("Quality" + quality);
	}

	public static int GetLevel()
	{
		if (appliedLevel < 0)
		{
			appliedLevel = IsAutotuneQuality() ? DetectLevel() : PlayerPrefs.GetInt(LevelKey, DetectLevel());
		}
		return appliedLevel;
	}

	public static Quality GetQualityLevel()
	{
		return (Quality)GetLevel();
	}

	public static bool IsAutotuneQuality()
	{
		return PlayerPrefs.GetInt(AutotuneKey, 1) == 1;
	}

	/// <summary>
	/// Takes effect from the next start, when the level is detected again.
	/// </summary>
	public static void SetAutotuneQuality(bool value)
	{
		PlayerPrefs.SetInt(AutotuneKey, value ? 1 : 0);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Applies the level now. A level not chosen by autotune turns autotune off; save keeps the level
	/// for later starts.
	/// </summary>
	public static void SetQuality(int level, bool autotune, bool save)
	{
		appliedLevel = Mathf.Clamp(level, 0, GetAllowedQualityLevels().Count - 1);
		if (!autotune)
		{
			PlayerPrefs.SetInt(AutotuneKey, 0);
		}
		if (save)
		{
			PlayerPrefs.SetInt(LevelKey, appliedLevel);
		}
		PlayerPrefs.Save();
		foreach (InversedQualityGroup group in UnityEngine.Object.FindObjectsOfType<InversedQualityGroup>())
		{
			group.CheckFilter();
		}
	}

	/// <summary>
	/// Bigger screens get more detail: up to 800x480 Low, 1280x720 Medium, 1920x1080 High, above
	/// that VeryHigh.
	/// </summary>
	static int DetectLevel()
	{
		long pixels = (long)Screen.width * Screen.height;
		if (pixels <= 800 * 480)
		{
			return (int)Quality.Low;
		}
		if (pixels <= 1280 * 720)
		{
			return (int)Quality.Medium;
		}
		if (pixels <= 1920 * 1080)
		{
			return (int)Quality.High;
		}
		return (int)Quality.VeryHigh;
	}
}

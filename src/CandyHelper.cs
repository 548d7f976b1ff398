using System;
using Boomlagoon.JSON;
using UnityEngine;

/// <summary>
/// Texts for candy targets, and the enum read shared by the board records of LevelConfig.
/// </summary>
public static class CandyHelper
{
	/// <summary>
	/// "5 x Red Normal" style line from localization keys "Color&lt;color&gt;" and
	/// "Item&lt;kind&gt;"; an empty string for a count of 0 or less.
	/// </summary>
	public static string GetItemCountDescription(ItemCount wave)
	{
		if (wave == null || wave.Count <= 0)
		{
			return string.Empty;
		}
		string item = Localization.Get("Item" + wave.ItemKind);
		if (wave.Color != ColorKind.None)
		{
			item = Localization.Get("Color" + wave.Color) + " " + item;
		}
		return string.Format("{0} x {1}", wave.Count, item);
	}

	/// <summary>
	/// Same rule as LevelConfig's enum keys: an empty or missing name keeps the fallback, an
	/// unknown one is logged and keeps it too.
	/// </summary>
	internal static T ReadEnum<T>(JsonObject source, string key, T fallback)
	{
		return ParseEnum(source.GetString(key), fallback);
	}

	internal static T ParseEnum<T>(string encodedName, T fallback)
	{
		try
		{
			var name = Utils.DecodeEncodedNonAsciiCharacters(encodedName);
			if (!string.IsNullOrEmpty(name))
			{
				return (T)Enum.Parse(typeof(T), name);
			}
		}
		catch (Exception ex)
		{
			Debug.LogError("Enum parse error " + ex);
		}
		return fallback;
	}
}

using System;
using UnityEngine;

/// <summary>
/// Asks for a rating: OK remembers that the game was rated and opens its store page.
/// </summary>
public class RateGamePopup : ConfirmPopup
{
	public static bool PopupExists()
	{
		return PopupManager.PopupExists(typeof(RateGamePopup));
	}

	public static void ShowPopup(Action onClose = null)
	{
		Show(typeof(RateGamePopup), null, null, Rate, null, onClose);
	}

	/// <summary>
	/// The same request, telling how many players downloaded the game.
	/// </summary>
	public static void ShowPopupBazaar(int downloadsCount)
	{
		Show(typeof(RateGamePopup), LanguageUtils.LocalizeFormat("RateGameDownloads", downloadsCount), null, Rate, null, null);
	}

	private static void Rate()
	{
		Prefs.SetInt(PrefsKind.rated, 1);
		Application.OpenURL("market://details?id=" + The.config.bundleID);
	}
}

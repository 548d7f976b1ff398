using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game-wide helpers around the level: booster counts (owned ones in the save plus the level's
/// free ones for the current game), the pause state, the notifications setting and world map
/// scenes.
/// </summary>
public static class GlobalLogic
{
	const string NotificationsKey = "NotificationsEnabled";

	static readonly Dictionary<SpellKind, int> tempBoosters = new Dictionary<SpellKind, int>();
	static bool paused;

	public static int GetBoosterCount(SpellKind spellKind)
	{
		int result = 0;
		pint owned;
		if (The.progress != null && The.progress.Boosters.TryGetValue(spellKind, out owned))
		{
			result += owned;
		}
		int temp;
		if (tempBoosters.TryGetValue(spellKind, out temp))
		{
			result += temp;
		}
		return result;
	}

	public static void AddBoosterCount(SpellKind spellKind, int amount)
	{
		AddBoosterCount(spellKind, amount, false);
	}

	/// <summary>
	/// Adds to (or, with a negative amount, takes from) the boosters in the save; taking uses the
	/// level's free boosters first. save writes the save at once.
	/// </summary>
	public static void AddBoosterCount(SpellKind spellKind, int amount, bool save)
	{
		if (The.progress == null)
		{
			Debug.LogWarning("No progress for booster " + spellKind);
			return;
		}
		int temp;
		if (amount < 0 && tempBoosters.TryGetValue(spellKind, out temp) && temp > 0)
		{
			var used = Mathf.Min(temp, -amount);
			tempBoosters[spellKind] = temp - used;
			amount += used;
		}
		pint owned;
		The.progress.Boosters.TryGetValue(spellKind, out owned);
		The.progress.Boosters[spellKind] = Mathf.Max(0, owned + amount);
		if (save)
		{
			Saves.SaveProgress();
		}
		IntegrationCallbacks.UpdateBoosterButton(spellKind);
	}

	internal static void AddTempBoosters(SpellKind spellKind, int amount)
	{
		int temp;
		tempBoosters.TryGetValue(spellKind, out temp);
		tempBoosters[spellKind] = temp + amount;
	}

	public static void ClearTempBoosters()
	{
		tempBoosters.Clear();
	}

	public static void OnBoosterBought(SpellKind spellKind, int count, int price)
	{
		Debug.Log("Booster bought: " + spellKind + " x" + count + " for " + price + " rubies");
		AddBoosterCount(spellKind, count, true);
		if (The.gameLogicAbstract != null)
		{
			The.gameLogicAbstract.OnSpellBuy();
		}
	}

	/// <summary>
	/// Bonuses waiting to be shown come first, one popup at a time; then the gifts that arrived,
	/// one popup each; then the mailbox.
	/// </summary>
	public static void ShowGiftsAndBonusesPopup()
	{
		if (Auth.loginData != null && Auth.loginData.bonuses.Count > 0)
		{
			BonusResponse bonus = Auth.loginData.bonuses[0];
			Auth.loginData.bonuses.RemoveAt(0);
			RewardHelper.ShowPopup(bonus, ShowGiftsAndBonusesPopup);
			return;
		}
		if (Friends.GiftCount() > 0)
		{
			GiftResponse gift = Friends.GetFirstGift();
			Friends.RemoveFirstGift();
			GuiBase.GiftResponsePopups(gift, Friends.currentGifts, ShowGiftsAndBonusesPopup);
			return;
		}
		if (The.progress != null && The.progress.mailbox.Count() > 0 && Mailbox.ShowMailBox() && MailBoxPopup.PopupExists())
		{
			MailBoxPopup.ShowPopup();
		}
	}

	public static bool IsPaused()
	{
		return paused;
	}

	/// <summary>
	/// The running game is paused too, when it lets popups pause it.
	/// </summary>
	public static void Pause()
	{
		paused = true;
		if (The.gameLogicAbstract != null && The.gameLogicAbstract.CanPopupsPauseGame())
		{
			GameLogicAbstract.Pause();
		}
	}

	public static void Unpause()
	{
		paused = false;
		GameLogicAbstract.Unpause();
	}

	/// <summary>
	/// Forgets the pause when a scene loads; the new scene starts running.
	/// </summary>
	public static void ResetPause()
	{
		paused = false;
	}

	public static bool NotificationsEnabled()
	{
		return PlayerPrefs.GetInt(NotificationsKey, 1) == 1;
	}

	public static void SetEnableNotifications(int enabled)
	{
		PlayerPrefs.SetInt(NotificationsKey, enabled);
		PlayerPrefs.Save();
	}

	public static int GetWorldMapScene(Campaign campaign)
	{
		return (int)Scenes.WorldMap;
	}

	/// <summary>
	/// A level from its LevelConfig JSON (a community level), kept across scene loads; null when
	/// the text holds no level.
	/// </summary>
	public static LevelConfigAbstract CreateLevelFromJson(string json)
	{
		if (string.IsNullOrEmpty(json))
		{
			return null;
		}
		var levelObject = new GameObject("ServerLevel");
		Object.DontDestroyOnLoad(levelObject);
		var level = levelObject.AddComponent<LevelConfig>();
		if (LevelConfig.Deserialize(json, level) == null)
		{
			Object.Destroy(levelObject);
			return null;
		}
		return level;
	}
}

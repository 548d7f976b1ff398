using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// How the game runs (The.setup): stars, save format, friends, screen options, ads and statistics.
/// The statistics receivers are settings: SPLUNK_HOST and SPLUNK_PORT (local by default).
/// </summary>
public class GameSetup
{
	public int maxStars = 3;
	public bool mergeSaveFormats = true;

	public bool allowFullScreen = true;
	public bool allowScreenShots = true;
	public bool showAdsOnMobile = true;

	/// <summary>
	/// Forced on by the popup gallery, which feeds a generated friend list.
	/// </summary>
	public bool fakeFriendsForced;

	public bool statisticEnabled = true;
	public List<StatisticsKind> statisticsKind = new List<StatisticsKind>
	{
		StatisticsKind.Splunk, StatisticsKind.PHP, StatisticsKind.Firebase
	};
	/// <summary>
	/// Log types sent as error statistics: 0 exceptions, 1 errors, 2 warnings, 3 everything.
	/// </summary>
	public int levelOfStatistic = 1;
	public bool logAnalytics = true;
	/// <summary>
	/// Devices whose address starts with this (the studio's own network) send no statistics.
	/// </summary>
	public string ignoreIp = "192.168.0.";
	public string splunkDomain = Setting("SPLUNK_HOST", "127.0.0.1");
	public int splunkPort = int.Parse(Setting("SPLUNK_PORT", "8651"));

	public bool fakeFriends
	{
		get { return fakeFriendsForced; }
	}

	/// <summary>
	/// Every race but None, which stands for a random pick.
	/// </summary>
	public IEnumerable<Race> AllowedRaces
	{
		get
		{
			foreach (Race race in Enum.GetValues(typeof(Race)))
			{
				if (race != Race.None)
				{
					yield return race;
				}
			}
		}
	}

	public bool IsShowAdsInCurrentPlatform()
	{
		return showAdsOnMobile
			&& (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer);
	}

	public ProgressAbstract CreateDefaultSave()
	{
		return Progress.CreateDefaultSave();
	}

	/// <summary>
	/// Takes the save text plain or in its Base64 form (as OnlineSaves sends it to the server).
	/// </summary>
	public ProgressAbstract DeserializeProgress(string progressString)
	{
		return Progress.Deserialize(Encryption.AutoDecryptJson(progressString));
	}

	static string Setting(string name, string fallback)
	{
		string value = Environment.GetEnvironmentVariable(name);
		return string.IsNullOrEmpty(value) ? fallback : value;
	}
}

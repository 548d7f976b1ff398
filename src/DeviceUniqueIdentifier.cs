using System;
using UnityEngine;

public static class DeviceUniqueIdentifier
{
	
	private static string identifier = null;
	
	/// <summary>
	/// Keys are tried in order and the first non-empty value wins. A newly created identifier is
	/// stored only under Keys[0].
	/// </summary>
	private static readonly string[] Keys = new string[]
	{
		"DeviceUniqueIdentifier5", "DeviceUniqueIdentifier46","DeviceUniqueIdentifier45"
	};
	
	/// <summary>
	/// Get device identifier. Previosly generated if it exists, or generate new one.
	/// </summary>
	/// <returns> device identifier. </returns>
	public static string Get()
	{
		// Cached for the process, so PlayerPrefs and the ad id are read at most once while an
		// identifier is set.
		if (!string.IsNullOrEmpty(identifier))
		{
			return identifier;
		}
		foreach (var key in Keys)
		{
			string id = PlayerPrefs.GetString(key, string.Empty);
			if (!string.IsNullOrEmpty(id))
			{
				identifier = id;
				return identifier;
			}
		}

		string googleAdId = FCMBridge.GetGoogleAdId();
		// Only null falls through to a generated identifier.
		if(googleAdId != null)
        {
			identifier = googleAdId;
        }
        else
        {
			identifier = GenerateDeviceUniqueIdentifier();
		}
		
		PlayerPrefs.SetString(Keys[0], identifier);
		PlayerPrefs.Save();

		return identifier;
	}

	private static string GenerateDeviceUniqueIdentifier()
	{
		// Eight uppercase hex digits of seconds plus eight lowercase hex digits of a random value
		// below Int32.MaxValue. For example, 1700000000 seconds and random 42 give "6553F100"
		// followed by "0000002a".
		return GetPOSIXTime().ToString("X8") + UnityEngine.Random.Range(0, Int32.MaxValue).ToString("x8");
	}
	
	/// <summary>
	/// Gets the current time counted from 1 Jan 1970 00:00:00 UTC.
	/// </summary>
	/// <returns> time in seconds. </returns>
	private static int GetPOSIXTime()
	{
		return (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
	}
}

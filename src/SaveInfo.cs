using UnityEngine;

/// <summary>
/// Log of the steps of a server save: the hashes involved and how the step ended.
/// </summary>
public static class SaveInfo
{
	public static void CollectSaveInfo(string currentHash, string remoteSaveHash, string serverHash, string desc, string status)
	{
		Debug.Log("SAVE INFO: " + status + " current=" + currentHash + " remote=" + remoteSaveHash + " server=" + serverHash + " desc=" + desc);
	}
}

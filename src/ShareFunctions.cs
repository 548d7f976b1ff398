using UnityEngine;

/// <summary>
/// Helpers for the pictures that shares and invites attach.
/// </summary>
public static class ShareFunctions
{
	/// <summary>
	/// The folder (as a file url ending in a slash) that holds the share pictures.
	/// </summary>
	public static string GetImageFolder()
	{
		return "file://" + Application.persistentDataPath + "/Share/";
	}
}

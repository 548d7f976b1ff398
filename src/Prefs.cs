/*
 * Static wrapper around PlayerPrefs that keys every value by the name of its PrefsKind member.
 * Renaming a member therefore leaves its stored value behind.
 */
using UnityEngine;

public static class Prefs {
	public static int GetInt( PrefsKind key, int _default = 0 ) {
		return PlayerPrefs.GetInt( key.ToString(), _default );
	}
	public static void SetInt( PrefsKind key, int value ) {
		PlayerPrefs.SetInt( key.ToString(), value );
	}
    
	public static string GetString( PrefsKind key, string _default = "" ) {
		return PlayerPrefs.GetString(key.ToString(), _default );
	}
	public static float GetFloat( PrefsKind key, float _default = 0.0f ) {
		return PlayerPrefs.GetFloat(key.ToString(), _default );
	}
	public static void SetFloat( PrefsKind key, float value ) {
		PlayerPrefs.SetFloat( key.ToString(), value );
	}
    /// <summary>
    /// Writes staged changes to disk now instead of waiting for the application to quit.
    /// </summary>
    public static void Save()
    {
        PlayerPrefs.Save();
    }
	public static void SetString( PrefsKind key, string value )  {
		PlayerPrefs.SetString( key.ToString(), value );
	}	
	public static void DeleteKey( PrefsKind key ) {
		PlayerPrefs.DeleteKey( key.ToString() );
	}
}

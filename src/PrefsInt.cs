/*
 * Caches a PlayerPrefs int under a key suffixed with the client uid, read once at construction.
 * SetValue writes and saves only when the value changes.
 */
using UnityEngine;

public class PrefsInt {
    string key;
    int value;

    public PrefsInt(string key, int defaultValue)
	{
        this.key = string.Format("{0}{1}", key, Auth.GetClientUid() );
        this.value = PlayerPrefs.GetInt(this.key, defaultValue);
    }
 
    public static implicit operator int(PrefsInt x)
	{
        return x.value;
    }
 
    public void SetValue(int newValue)
	{
        if (this.value != newValue)
        {
            this.value = newValue;
            PlayerPrefs.SetInt(key, this.value);
            PlayerPrefs.Save();
        }
    }
}

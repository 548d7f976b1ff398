/*
 * Works like PrefsInt but for strings. The key suffix is "dev" while the user is not authorized.
 */
using UnityEngine;

public class PrefsString {
    private string key;
    private string value;

    public PrefsString(string key, string defaultValue)
	{
        // The suffix is fixed at construction, so an instance created before authorization keeps
        // the dev key.
        this.key = string.Format("{0}{1}", key, !Auth.IsAuthorized() ? "dev" : Auth.GetClientUid());
        value = PlayerPrefs.GetString( this.key, defaultValue);
    }
 
    public static implicit operator string(PrefsString x)
	{
        return x.value;
    }
 
    public void SetValue(string newValue)
	{
        if (value != newValue)
        {
            value = newValue;
            PlayerPrefs.SetString(key, value);
            PlayerPrefs.Save();
        }
    }

	public override string ToString ()
	{
		return value;
	}
}

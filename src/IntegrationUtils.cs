/*
 * Reads and writes JSON strings in PlayerPrefs. ReadPrefs looks first under the key built by
 * GetPrefsKeyFor, then falls back to the bare key. It decrypts the value with
 * Encryption.AutoDecryptJson and passes the text to a caller-supplied decoder. The decoder gets an
 * empty string to build a default in three cases: when decryption yields null without allowNulls,
 * on a format error, or when decoding throws. SaveToPrefs always writes under the bare key, so a
 * read with a forceAuthPrefix reaches saved data through the fallback unless the suffixed key
 * holds a value.
 */
using System;
using UnityEngine;

public static class IntegrationUtils
{
    public static T ReadPrefs<T>(string key, Func<string, T> decoder, string forceAuthPrefix = null, bool allowNulls = false)
        where T : class
    {
        string json;
        try
        {

            string prefsKeyFor = GetPrefsKeyFor(key, forceAuthPrefix);
            string @string = PlayerPrefs.GetString(prefsKeyFor);

            if (string.IsNullOrEmpty(@string))
            {
                // fallback if no key specific prefs exist
                @string = PlayerPrefs.GetString(key, null);
            }

            // Without allowNulls, an empty value still goes through decryption and the decoder.
            if (string.IsNullOrEmpty(@string) && allowNulls)
            {
                return null;
            }

            json = Encryption.AutoDecryptJson(@string);
            if (json == null)
                return allowNulls ? null : decoder(string.Empty);
        }
        catch (FormatException ex)
        {
            Debug.LogError("Wrong Prefs format " + ex);
            return decoder(string.Empty);
        }

        try
        {
            return decoder(json);
        }
        catch (Exception ex)
        {
            Debug.LogWarning(ex);
            // On a decode error the decoder runs again on an empty string.
            return decoder(string.Empty);
        }
    }

    public static void SaveToPrefs<T>(string key, T dataObject) where T : RequestDecoder<T>
    {
        if(dataObject == null)
        {
            Debug.LogError("dataObject is null!");
            return;
        }
        string json = dataObject.Serialize();
        PlayerPrefs.SetString(GetPrefsKeyFor(key, null), json);
        PlayerPrefs.Save();
    }

    public static string GetPrefsKeyFor(string key, string forceAuthPrefix)
    {
        // The suffix is appended after the key, so key "save" with "_x" gives "save_x".
        if (forceAuthPrefix != null)
            return string.Format("{0}{1}", key, forceAuthPrefix);
        return key;
    }
}

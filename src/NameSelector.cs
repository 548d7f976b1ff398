/*
 * Binds a text input to a string preference. SetPrefsKey must run first: it binds the key and
 * loads the stored value. After that each edit is trimmed, saved and sent to the friends profile.
 * An empty stored name is replaced by the profile's full name, then a generated name, then a
 * random fallback.
 */
using System;
using UnityEngine;

public class NameSelector : MonoBehaviour
{
    public UIInput input;
    /// <summary>
    /// The preference the name is kept under; Start binds it.
    /// </summary>
    public string prefsKey = "PlayerName";

    public Action OnChange;
    private PrefsString prefsData;

    private void Awake()
    {
        // Every change of the input comes back through SetName, including changes made by
        // SetNameValue.
        EventDelegate.Set(input.onChange, () => SetName(input.value)
        );
    }

    private void Start()
    {
        SetPrefsKey(prefsKey);
    }

    public string GetName()
    {
        return input.value;
    }

    private void SetName(string newName)
    {
        // Edits made before SetPrefsKey are ignored, so nothing is saved without a key.
        if (prefsData == null) return;

        newName = newName.Trim();
        prefsData.SetValue(newName);
        CheckMyName();
        Friends.SetPlayerInfo(prefsData);

        if (OnChange != null)
            OnChange();
    }

    public void SetPrefsKey(string newPrefKey)
    {
        prefsData = new PrefsString(newPrefKey, string.Empty);
        CheckMyName();
        SetNameValue(prefsData.ToString());
    }

    private void SetNameValue(string newName)
    {
        input.value = newName;
    }

    private void CheckMyName()
    {
        if (prefsData == string.Empty)
        {
            string firstName = string.Empty;
            if (Friends.GetMyInfo() != null) firstName = Friends.GetMyInfo().GetFullName();
            if (!string.IsNullOrEmpty(firstName)) SetNameValue(firstName);
            else
            {
                string generatedName = LanguageUtils.GenerateMyName();
                // With no generated name it falls back to Random.Range over ints, which excludes
                // the upper bound, so the names run from Player0 to Player998.
                if (!string.IsNullOrEmpty(generatedName)) SetNameValue(generatedName);
                else SetNameValue(string.Format("Player{0}", UnityEngine.Random.Range(0, 999)));
            }
        }
    }
}

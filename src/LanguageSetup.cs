/*
 * Decides which UI languages are offered. A language counts only if it is in the AllowedLaunguages
 * set and its enum name also appears in Localization.knownLanguages. Counting and first-choice
 * lookups scan the Language enum in order, skip None and All, and fall back to the configured
 * default from The.config.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class LanguageSetup
{
    public Language CurrentLanguage;

    public HashSet<Language> AllowedLaunguages = new HashSet<Language> {
        Language.English, Language.Russian, Language.Chinese, Language.Latvian, Language.Spanish,Language.French,Language.Japanese,Language.Korean, Language.Dutch,Language.German
    };

    public LanguageSetup()
    {
        CurrentLanguage = GetDefaultLanguage();
    }

    /// <summary>
    /// Rebuilds the known-language list on every call; a null Localization.knownLanguages makes
    /// every language disallowed.
    /// </summary>
    public bool IsLanguageAllowed(Language language)
    {
        var knownLanguages = new List<string>();
        if (Localization.knownLanguages != null)
            for (int i = 0, limit = Localization.knownLanguages.Length; i < limit; ++i)
                knownLanguages.Add(Localization.knownLanguages[i]);
        return AllowedLaunguages.Contains(language) && knownLanguages.Contains(language.ToString());
    }

    /// <summary>
    /// Returns the first name loaded from the localization data, or the enum name of the configured
    /// default when none are loaded.
    /// </summary>
    public string GetFirstKnownCsvLanguage()
    {
        if (Localization.knownLanguages != null && Localization.knownLanguages.Length > 0)
        {
            return Localization.knownLanguages[0];
        }
        else
        {
            return GetDefaultLanguage().ToString();
        }
    }

    public int GetAllowedLanguagesCount()
    {
        var count = 0;
        foreach (Language item in System.Enum.GetValues(typeof (Language)))
        {
            var allowed = IsLanguageAllowed(item);
            // Both flags are true when the item is not the None or All placeholder, so those two
            // are never counted.
            var none = item != Language.None;
            var all = item != Language.All;
            if (allowed && none && all)
                count++;
        }
        return count;
    }

    public string GetFirstAllowedLanguageString()
    {
        return GetFirstAllowedLanguage().ToString();
    }

    public Language GetFirstAllowedLanguage()
    {
        foreach (Language item in System.Enum.GetValues(typeof (Language)))
        {
            if (IsLanguageAllowed(item) && item != Language.None && item != Language.All)
            {
                return item;
            }
        }
        return GetDefaultLanguage();
    }

    public Language GetDefaultLanguage()
    {
        return The.config.defaultLanguage;
    }
}

/*
 * Static helpers around the current language held in The.languageSetup: setting it, cycling it,
 * mapping it to two-letter codes and locale strings, and broadcasting changes through
 * onLanguageChange. Other helpers turn localization keys into formatted text. These include plural
 * forms chosen by a Slavic-style rule and durations spelled out in hours, minutes and seconds.
 * SetLanguage only stores the value; ChangeLanguage calls UpdateLanguage afterwards so subscribers
 * refresh.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class LanguageUtils
{
    /// <summary>
    /// Invoked by UpdateLanguage; it is null when nobody has subscribed, which UpdateLanguage
    /// checks for.
    /// </summary>
    public static OnLanguageChange onLanguageChange;
    public delegate void OnLanguageChange();
    /// <summary>
    /// Languages missing from this map resolve to "en" in GetShortName, with an error logged.
    /// </summary>
    static Dictionary<Language, string> ShortName = new Dictionary<Language, string>() {
        {Language.English, "en"},
        {Language.Russian, "ru"},
        {Language.Latvian, "lv"},
        {Language.French, "fr"},
        {Language.Chinese, "zh" },
        {Language.Spanish, "es" },
        {Language.Japanese, "ja" },
        {Language.Korean, "ko" },
        {Language.Dutch, "nl" },
        {Language.German, "de" },
    };

    public static string GetShortName(Language lang)
    {
        if (ShortName != null && ShortName.ContainsKey(lang))
            return ShortName[lang];
        Debug.LogError("No short name for language:" + lang);
        return "en";
    }

    public static List<Language> GetAllLanguages()
    {
        List<Language> kinds = new List<Language>();
        foreach (Language kind in Enum.GetValues(typeof(Language)))
        {
            // None and All are markers, not selectable languages, so they are skipped.
            if (kind == Language.None || kind == Language.All)
                continue;
            kinds.Add(kind);
        }
        return kinds;
    }

    public static void AppendLocalizeFormatLine(this StringBuilder sb, string format, params object[] args)
    {
        
        // The localized text is the format string, so its braces must be valid placeholders for
        // args. A bare "\n" is appended rather than the platform newline.
        sb.AppendFormat(Localization.Get(format), args);
        sb.Append("\n");
    }

    public static string LocalizeFormat(string key, params object[] args)
    {
        return string.Format(Localization.Get(key), args);
    }

    public static string ToFullStringTime(float getGameDuration)
    {
        // Example: 3725 seconds gives 1 hour, 2 minutes (125 / 60) and 5 seconds. Zero parts after
        // the leading one are dropped, and a duration under a minute always shows seconds, even 0.
        int hoursInGameDuration = (int)(getGameDuration / 60 / 60);
        int minutesInGameDuration = (int)(getGameDuration % (60 * 60) / 60);
        int secondsInGameDuration = (int)(getGameDuration % 60);
        if (hoursInGameDuration > 0) return (GetUnits(hoursInGameDuration, hoursInGameDuration.ToString(), "Hours", "{0} {1}") + (minutesInGameDuration > 0 ? GetUnits(minutesInGameDuration, "Minutes", " {0} {1}") : string.Empty) + (secondsInGameDuration > 0 ? GetUnits(secondsInGameDuration, "Seconds", " {0} {1}") : string.Empty)).Trim();
        else if (minutesInGameDuration > 0) return GetUnits(minutesInGameDuration, "Minutes", "{0} {1}") + (secondsInGameDuration > 0 ? GetUnits(secondsInGameDuration, "Seconds", " {0} {1}") : string.Empty);
        else return GetUnits(secondsInGameDuration, secondsInGameDuration.ToString(), "Seconds", "{0} {1}");
    }

    public static string GetUnits(int num, string key, string format = null)
    {
        return GetUnits(num, num.ToString(), key, format);
    }
    /// <summary>
    /// Looks up key+"Nom", key+"Gen" and key+"Plu" and picks one by the last digits: 1, 21 and 101
    /// take Nom; 2–4 and 22–24 take Gen; 0, 5–20 and 25 take Plu. With a format, {0} gets strNum
    /// and {1} the chosen word, e.g. "3 " plus the Gen form.
    /// </summary>
    public static string GetUnits(int num, string strNum, string key, string format)
    {
        string One = Localization.Get(key + "Nom");
        string Many = Localization.Get(key + "Gen");
        string Plural = Localization.Get(key + "Plu");
        string result;
        if (num % 10 == 1 && num % 100 != 11)
            result = One;
        else if (num % 10 >= 2 && num % 10 <= 4 && (num % 100 < 10 || num % 100 >= 20))
            result = Many;
        else
            result = Plural;

        if (!string.IsNullOrEmpty(format))
            result = string.Format(format, strNum, result);

        return result;
    }

    /// <summary>
    /// Only stores the value; listeners are not notified until UpdateLanguage is called.
    /// </summary>
    public static void SetLanguage(Language lang)
    {
        The.languageSetup.CurrentLanguage = lang;
    }

    public static string GetGoogleLanguage()
    {
        return GetShortName(The.languageSetup.CurrentLanguage);
    }

    public static string GetIOSLanguage()
    {
        return GetShortName(The.languageSetup.CurrentLanguage);
    }

    // Maps a locale code to a language, falling back to the given default
    public static void TrySetLanguage(string lang, Language defaultLanguage)
    {
        switch (lang)
        {
            case "en_US":
            case "en_GB":
            case "en":
                SetLanguage(Language.English);
                break;

            case "lv_LV":
            case "lv":
                SetLanguage(Language.Latvian);
                break;

            case "ru_RU":
            case "ru":
                SetLanguage(Language.Russian);
                break;

            case "fr_FR":
            case "fr":
                SetLanguage(Language.French);
                break;

            case "nl_NL":
            case "nl_BE":
            case "nl":
                SetLanguage(Language.Dutch);
                break;
            case "de_DE":
            case "de":
                SetLanguage(Language.German);
                break;
            // Matching is exact and case-sensitive, so codes for Chinese, Spanish, Japanese or
            // Korean, or forms like "en-US", take the default.
            default:
                SetLanguage(defaultLanguage);
                break;
        }
    }

    /// <summary>
    /// With no argument, moves to the next allowed language after the current one in enum order,
    /// wrapping to the first allowed one. For example, with English, Russian and Latvian allowed
    /// and declared in that order, Latvian wraps to English.
    /// </summary>
    public static void ChangeLanguage(string language = null)
    {
        Array values = Enum.GetValues(typeof(Language));
        if (language == null)
        {
            foreach (Language kind in values)
            {
                if (!The.languageSetup.IsLanguageAllowed(kind))
                    continue;
                if (kind == Language.None || kind == Language.All)
                    continue;
                if (kind > The.languageSetup.CurrentLanguage)
                {
                    language = kind.ToString();
                    break;
                }
            }
        }
        if (language == null)
        {
            foreach (Language kind in values)
            {
                if (!The.languageSetup.IsLanguageAllowed(kind))
                    continue;
                if (kind == Language.None || kind == Language.All)
                    continue;
                language = kind.ToString();
                break;
            }
        }
        // If no allowed language exists, language is still null here. The parse below then throws,
        // which is only logged, and CurrentLanguage keeps its old value.
        Localization.language = language;
        try
        {
            Language lang = (Language)System.Enum.Parse(typeof(Language), language);
            SetLanguage(lang);
        }
        catch (Exception e)
        {
            Logger.LogError(e.ToString());
        }

        // Listeners fire even when the parse failed.
        UpdateLanguage();
    }

    public static void UpdateLanguage()
    {
        if (onLanguageChange != null)
            onLanguageChange();
    }

    public static string GetFullUrlWithLanguage()
    {
        // On iPhone the store page is built from the app id alone. Elsewhere the current
        // two-letter code is appended as the hl parameter.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return "https://itunes.apple.com/app/id" + The.config.iOSAppID;
        }
        var language = GetGoogleLanguage();
        return "https://play.google.com/store/apps/details?id=" + The.config.bundleID + "&hl=" + language;
    }

    public static string GenerateMyName()
    {
        // Appends a number from 0 to 998, since Random.Range with integers excludes its upper
        // bound.
        return Localization.Get("UnknownNick") + UnityEngine.Random.Range(0, 999);
    }
}

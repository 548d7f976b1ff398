/*
 * Connects the Localization system to the game's language setup. Awake registers DetectLanguage
 * and SetLanguage as Localization's detect and update callbacks, then applies the current
 * language. DetectLanguage picks a language name from a web argument, the system language or saved
 * prefs, and then forces it into the allowed set. SetLanguage stores the language in
 * The.languageSetup and notifies listeners. Check creates the component when none exists.
 */
using UnityEngine;

public class CustomLocalization : MonoBehaviour
{
    public static CustomLocalization Instance = null;

    void Awake()
    {
        Instance = this;
        Localization.detectLanguage = DetectLanguage;
        Localization.updateLanguage = SetLanguage;
        Debug.Log("Current language: " + Localization.language);
        // Applies the current name once at startup so The.languageSetup and the onLanguageChange
        // listeners agree with Localization.
        SetLanguage(Localization.language);
    }

    void OnDestroy()
    {
		// Clears the static only when it still points here, so destroying a second copy leaves the
		// live instance registered.
		if (Instance == this)
		{
			Instance = null;
		}
    }

    /// <summary>
    /// Resolution order: a "language" web argument is used as it is. Otherwise the system language,
    /// if it names a Language value, becomes the default for the saved pref; if not, the first
    /// allowed language is the default. The result is then forced into the allowed set, e.g. a
    /// saved "German" that is not allowed becomes the first allowed language. With no allowed
    /// languages, the first CSV language wins.
    /// </summary>
    protected static string DetectLanguage(string[] knownLanguages)
    {
        string savedLanguage = string.Empty;
        string detectedLanguage = string.Empty;

        string webLanguage = Utils.GetWebArgument("language");
        if (webLanguage != null)
        {
            detectedLanguage = webLanguage;
            savedLanguage = detectedLanguage;
        }
        else
        {
            string appLanguageString = Application.systemLanguage.ToString();

            if (appLanguageString.Length > 0)
            {
				try
				{
                    var appLang = (Language)System.Enum.Parse(typeof(Language), appLanguageString);
                    detectedLanguage = appLang.ToString();
				}
				catch(System.Exception e)
				{
					Debug.Log("Exception - not existing Application.systemLanguage: " + Application.systemLanguage + " " + e.Message);
					detectedLanguage = The.languageSetup.GetFirstAllowedLanguageString();
				}
                string defaultKind = detectedLanguage;

                // A previously saved choice beats the system language; the detected value only
                // seeds the default.
                savedLanguage = Prefs.GetString(PrefsKind.Language, defaultKind);
            }
        }

        int allowedLanguagesCount = The.languageSetup.GetAllowedLanguagesCount();

        if (string.IsNullOrEmpty(savedLanguage))
        {
            if (allowedLanguagesCount > 0)
                savedLanguage = The.languageSetup.GetFirstAllowedLanguageString();
            else
                savedLanguage = The.languageSetup.GetFirstKnownCsvLanguage();
        }
        else
        {
            if (allowedLanguagesCount > 0)
            {
				try
				{
                    var language = (Language)System.Enum.Parse(typeof(Language), savedLanguage);
                    if (!The.languageSetup.IsLanguageAllowed(language))
                        savedLanguage = The.languageSetup.GetFirstAllowedLanguageString();
                }
				catch(System.Exception e)
				{
					Debug.LogWarning("Exception - detected language not found in list: " + savedLanguage + " " + e.Message);
					savedLanguage = The.languageSetup.GetFirstAllowedLanguageString();
				}
            }
            else
            {
                savedLanguage = The.languageSetup.GetFirstKnownCsvLanguage();
            }
        }

        return savedLanguage;
    }

    /// <summary>
    /// A name that fails to parse is logged and leaves CurrentLanguage unchanged. Listeners still
    /// fire, and the returned name is the language actually in effect, not the requested one.
    /// </summary>
    public static string SetLanguage(string language)
    {
        try
        {
            var lang = (Language)System.Enum.Parse(typeof(Language), language);
            LanguageUtils.SetLanguage(lang);
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.ToString());
        }

        LanguageUtils.UpdateLanguage();

        return The.languageSetup.CurrentLanguage.ToString();
    }

    public static void Check()
    {
        // Both the static reference and a scene search must come up empty before a new object is
        // created.
        if(Instance == null && FindObjectOfType<CustomLocalization>() == null)
        {
            var go = new GameObject("_Loc");
            Debug.Log("Creating new Custom Localization game object!");
            go.AddComponent<CustomLocalization>();
        }
	}
}

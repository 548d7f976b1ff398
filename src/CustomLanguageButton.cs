/*
 * Shows the current language as an icon sprite and lets the player change language. With more than
 * two allowed languages, a click opens a picker popup; otherwise it calls
 * LanguageUtils.ChangeLanguage with null. OnLanguageChanged, passed to the picker or called
 * directly, closes the settings panel's second level. The icon follows
 * LanguageUtils.onLanguageChange, subscribed in Awake and removed in OnDestroy. The button hides
 * itself when at most one language is allowed.
 */
using UnityEngine;

public class CustomLanguageButton :SimpleButton
{
    public UISprite icon;

    internal void DefaultFill()
    {
        if (icon == null)
        {
            icon = GetComponent<UISprite>();
        }
    }

    void Awake()
    {
        DefaultFill();
        if (icon == null)
        {
            Debug.LogError("No icon found!");
            // Returning here also skips the event subscription.
            return;
        }
        CustomLocalization.Check();
        Sync();
        LanguageUtils.onLanguageChange += SyncLanguage;
    }

    void OnDestroy()
    {
        LanguageUtils.onLanguageChange -= SyncLanguage;
    }
    void OnClick()
    {
        if (The.languageSetup.GetAllowedLanguagesCount()>2)
        {
            LanguagePickerPopup.ShowPopup(OnLanguageChanged);
        }
        else
        {
            LanguageUtils.ChangeLanguage(null);
            OnLanguageChanged();
        }
    }
    void SyncLanguage()
    {
        if (icon != null)
        {
            SdUtils.SetSpriteName (icon.gameObject, The.languageSetup.CurrentLanguage.ToString());
        }
        else
        {
            Debug.LogError("No icon for language button!", gameObject);
        }
    }

    void OnLanguageChanged()
    {
        ConfigPanel.instance.HideSecondLevel(false);
    }

    protected override void Sync()
    {
        if (The.languageSetup.GetAllowedLanguagesCount()<=1)
        {
            NGUITools.SetActiveSelf(this.gameObject, false);
            return;
        }
        NGUITools.SetActiveSelf(this.gameObject, true);
        SyncLanguage();
    }
}

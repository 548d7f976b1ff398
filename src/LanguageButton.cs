/*
 * One entry in a language list. SetButtonLanguage stores the language and a callback, and shows
 * the language's name as both the flag sprite name and the label text. SetLanguage switches
 * LanguageUtils to that language, refreshes the selected marker, then runs the callback.
 * UpdateButton shows selectedObject only while this entry's language is current.
 */
using UnityEngine;

public class LanguageButton : MonoBehaviour
{
    public UISprite flag;
    public UILabel label;
    public GameObject selectedObject;

    Language langauge;
    System.Action onChange;

    internal void SetButtonLanguage(Language newLangauge, System.Action onChangeLangauge)
    {
        onChange = onChangeLangauge;
        langauge = newLangauge;
        flag.spriteName = langauge.ToString();
        label.text = langauge.ToString();
        UpdateButton();
    }

    public void SetLanguage()
    {
        LanguageUtils.ChangeLanguage(langauge.ToString());
        UpdateButton();
        if (onChange != null)
        {
            onChange();
        }
    }

    internal void UpdateButton()
    {
        if (The.languageSetup.CurrentLanguage == langauge)
        {
            NGUITools.SetActiveSelf(selectedObject, true);
        }
        else
        {
            NGUITools.SetActiveSelf(selectedObject, false);
        }
    }
}

/*
 * Puts EnglishTexture on a UITexture, its own or one handed in by a loader, and resizes the widget
 * to the texture with MakePixelPerfect. It reapplies on Start, OnEnable and each
 * LanguageUtils.onLanguageChange event.
 */
using System;

using Object = UnityEngine.Object;
using UnityEngine;


[ExecuteInEditMode]
public class TextureByLanguage : MonoBehaviour
{
	public Texture2D EnglishTexture;

    internal UITexture logoObject;

    void Start()
    {
        if (logoObject == null)
        {
            logoObject = transform.GetComponent<UITexture>();
        }

        UpdateLanguage();
    }

    void OnEnable()
    {
        UpdateLanguage();
    }

    void Awake()
    {
        LanguageUtils.onLanguageChange += UpdateLanguage;
    }

    void OnDestroy()
    {
        LanguageUtils.onLanguageChange -= UpdateLanguage;
    }

	public void UpdateLanguage()
	{
        UpdateLanguage(null);
	}

    /// <summary>
    /// A non-null texture widget replaces the stored target and stays the target for later updates.
    /// </summary>
    public void UpdateLanguage(UITexture newLogoObject)
    {
        if (newLogoObject != null)
        {
            logoObject = newLogoObject;
        }

        if (logoObject != null && EnglishTexture != null)
        {
            logoObject.mainTexture = EnglishTexture;
            logoObject.MakePixelPerfect();
        }
    }
}

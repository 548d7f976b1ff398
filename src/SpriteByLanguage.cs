/*
 * Puts EnglishTexture on a SpriteRenderer and/or UI2DSprite, either on its own object or on one
 * handed in by a loader, and reapplies it on Start, OnEnable and each
 * LanguageUtils.onLanguageChange event. Only EnglishTexture is ever assigned, whatever the
 * language.
 */
using System;

using Object = UnityEngine.Object;

using UnityEngine;


[ExecuteInEditMode]
public class SpriteByLanguage : MonoBehaviour
{
    public Sprite EnglishTexture;

    internal SpriteRenderer logoObject;
    internal UI2DSprite logoObjectUI;

    void Start()
    {
        // Renderers set earlier by a loader's call are kept; only if neither is set does it look
        // on its own object.
        if (logoObject == null && logoObjectUI == null)
        {
            SetSpriteRenderers(gameObject);
        }

        UpdateLanguage();
    }

    void SetSpriteRenderers(GameObject go)
    {
        logoObject = go.GetComponent<SpriteRenderer>();
        logoObjectUI = go.GetComponent<UI2DSprite>();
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

    private void SetSprite(Sprite sprite)
    {
        if (logoObject != null)
        {
            logoObject.sprite = sprite;
        }

        if (logoObjectUI != null)
        {
            logoObjectUI.sprite2D = sprite;
        }
    }

    /// <summary>
    /// A non-null object retargets both renderer fields to it, and the new target is kept for later
    /// updates.
    /// </summary>
    public void UpdateLanguage(GameObject newLogoObject)
    {
        if (newLogoObject != null)
        {
            SetSpriteRenderers(newLogoObject);
        }

        if ((logoObject != null || logoObjectUI != null) && EnglishTexture != null)
        {
            SetSprite(EnglishTexture);
        }
    }
}

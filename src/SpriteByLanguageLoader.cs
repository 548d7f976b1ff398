/*
 * Lets a SpriteRenderer object borrow a shared SpriteByLanguage: on Awake, enable and each
 * language change it passes its own GameObject, which retargets that component to this object and
 * applies the sprite. Awake caches the object before the first update so the call never passes
 * null.
 */
using System;

using Object = UnityEngine.Object;
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(SpriteRenderer))]
public class SpriteByLanguageLoader : MonoBehaviour
{
    public SpriteByLanguage textureByLanguage;

    GameObject gameObjectTexture;

    void Awake()
    {
        gameObjectTexture = gameObject;
        UpdateLanguage();
        LanguageUtils.onLanguageChange += UpdateLanguage;
    }

    void OnDestroy()
    {
        LanguageUtils.onLanguageChange -= UpdateLanguage;
    }

    void OnEnable()
    {
        UpdateLanguage();
    }

    public void UpdateLanguage()
    {
        if (textureByLanguage != null)
        {
            textureByLanguage.UpdateLanguage(gameObjectTexture);
        }
    }
}

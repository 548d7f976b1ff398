/*
 * Lets a UITexture object borrow a shared TextureByLanguage: Awake caches its own UITexture, then
 * on Awake, enable and each language change it hands that widget over, retargeting the shared
 * component and applying its texture here.
 */
using System;

using Object = UnityEngine.Object;
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(UITexture))]
public class TextureByLanguageLoader : MonoBehaviour
{
    public TextureByLanguage textureByLanguage;

    UITexture texture;

    void Awake()
    {
        texture = gameObject.GetComponent<UITexture>();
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
            textureByLanguage.UpdateLanguage(texture);
        }
    }
}

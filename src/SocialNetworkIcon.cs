/*
 * Shows the current partner's share icon on the sibling UISprite, refreshed on Awake and each
 * enable; an empty icon name hides the sprite's object instead.
 */
using Object = UnityEngine.Object;
using UnityEngine;

public class SocialNetworkIcon : MonoBehaviour
{
    UISprite uISprite;

    void Awake()
    {
        uISprite = GetComponent<UISprite>();
        UpdateIcon();
    }

    private void UpdateIcon()
    {
        var spriteName = Share.GetPartnerShareIcon();
        if (spriteName != string.Empty)
        {
            SdUtils.SetSpriteName(uISprite.transform, spriteName);
        }
        else
        {
            NGUITools.SetActiveSelf(uISprite.gameObject, false);
        }
    }

    void OnEnable()
    {
        UpdateIcon();
    }
}

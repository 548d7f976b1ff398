/*
 * A UI button that shows a reward icon, a text label and a price, and runs a click callback.
 * SetPrice stores the reward type and amount, then refreshes the icon from that type plus the
 * serialized spell and artifact kinds and formats the price text. The remaining methods toggle the
 * button's visibility, its enabled state or its click handler.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class PriceButton : MonoBehaviour
{
    public RewardType type;
    public SpellKind spellKind;
    public ArtifactKind artifactKind;

    public UIButton button;
    public UISprite icon;
    public UILabel label;
    public UILabel price;
    public int maxIconSize = 60;

    public int currentPrice = 10;

    private void SetIcon()
    {
        if (icon != null)
        {
            // The sprite depends on all three kind fields, so type has to be assigned before this
            // runs, as SetPrice does.
            icon.spriteName = IconsHelper.Convert(type, spellKind, artifactKind);
            icon.MakePixelPerfect(maxIconSize);
        }
    }

    internal void Disable()
    {
        UIUtils.SetEnabled(button, false);
    }

    public void SetText(string format)
    {
        label.text = format;
    }

    public void SetPrice(int newPrice, RewardType newType)
    {
        type = newType;
        currentPrice = newPrice;
        SetIcon();
        price.text = RewardHelper.GetRewardAmount(type, currentPrice);
    }

    public void SetAction(EventDelegate.Callback callback)
    {
        EventDelegate.Set(button.onClick, callback);
    }

    public void Hide()
    {
        NGUITools.SetActiveSelf(this.gameObject, false);
    }

    public void Show()
    {
        NGUITools.SetActiveSelf(this.gameObject, true);
    }

    public void SetAutoFocus( IngamePopupGeneral popup )
    {
        Show();
        popup.SetAutoFocusButton(this.gameObject);
    }
}

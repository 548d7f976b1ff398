/*
 * Popup for buying VIP. It counts as present only when the VIP flag is enabled and its prefab
 * exists, and showing it reuses the preloaded instance, whose buy button is linked back to it.
 */
using System;

public class VipPopup : IngamePopup
{
    [Required]
    public BuyVipButton buyVipButton;

    protected override void ManualStart()
    {
        buyVipButton.SetPopup(this);
    }

    public static bool PopupExists()
    {
        if (!The.config.HasFlag(Flag.VIP_ENABLED))
        {
            return false;
        }

        return PopupManager.PopupExists(typeof(VipPopup));
    }

    public static void ShowPopup(Action onClose = null)
    {
        VipPopup p = PrefabLibrary.GetPreloadedPopup(typeof(VipPopup)) as VipPopup;
        p.onClose = onClose;
        p.StartAnimation();
    }
}

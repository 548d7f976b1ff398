/*
 * Button that buys the premium account: a click starts the purchase and closes the owning popup.
 * SyncLabels fills the button text, price and description from localization and the store's
 * localized price. Each label is optional, and missing ones are skipped; a missing button label or
 * description label logs a warning.
 */
using UnityEngine;

public class BuyVipButton : MonoBehaviour
{
	public UIButton VipButton;
    public UILabel vipButtonLabel;
    public UILabel vipTextLabel;

    public UILabel vipPrice;
	
	private IngamePopupGeneral popup;
	internal void SetPopup(IngamePopupGeneral popup)
	{
		this.popup = popup;
	}

    void Awake()
    {
        Init();
    }

    void Init()
    {
        EventDelegate.Set(VipButton.onClick, delegate()
        {
            Payments.Purchase(PurchaseKind.premium_account);
            Close();
        });

        SyncLabels();
    }

    void Close()
    {
        if (popup != null)
        {
            popup.Close();
        }
    }
	
    public void SyncLabels()
    {
        if (vipButtonLabel != null)
        {
            vipButtonLabel.text = string.Format(Localization.Get("BuyVipForRuby"), Payments.GetItemPriceLocalized(PurchaseKind.premium_account));
        }
        else
        {
            Debug.LogWarning("Vip button label not found");
        }

        if (vipPrice != null)
        {
            vipPrice.text = Payments.GetItemPriceLocalized(PurchaseKind.premium_account);
        }

        if (vipTextLabel != null)
        {
            // The description depends on whether ads are currently shown: the ads variant is used
            // when ShowAdsNow is true.
            if (!ZenmerexHelper.ShowAdsNow())
            {
                vipTextLabel.text = Localization.Get("BuyVipDescr");
            }
            else
            {
                vipTextLabel.text = Localization.Get("BuyVipDescrAds");
            } 
        }
        else
        {
            Debug.LogWarning("No vipLabelText label found!");
        }
    }
}

/*
 * Shows the localized no-ads price. A click starts the no-ads purchase and closes the owning popup
 * right after that call.
 */
using UnityEngine;

public class BuyNoAdsButton : MonoBehaviour
{
	public UIButton NoAdsButton;

	public UILabel NoAdsPrice;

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
		NoAdsPrice.text = Payments.GetItemPriceLocalized(PurchaseKind.no_ads);
		
		EventDelegate.Set(NoAdsButton.onClick, delegate()
		{
			Payments.Purchase(PurchaseKind.no_ads);
            Close();
		});
	}

    void Close()
    {
        if (popup != null)
        {
            popup.Close();
        }
    }
}

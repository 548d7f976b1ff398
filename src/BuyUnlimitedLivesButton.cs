/*
 * Sells unlimited lives for a chosen duration. The inspector enum picks the store purchase kind,
 * and that kind's localized price fills the optional label. A click starts that purchase,
 * refreshes resource listeners and closes the owning popup.
 */
using UnityEngine;

public class BuyUnlimitedLivesButton : MonoBehaviour
{
	public UIButton unlimitedButton;
	public UILabel price;

	public UnlimitedLivesType unlimitedLivesType;
	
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
        EventDelegate.Set(unlimitedButton.onClick, BuyUnlimited);

        // The price label is optional; without it the button still works.
        if (price != null)
            price.text = Payments.GetItemPriceLocalized(GetPurchaseKind());
    }

    /// <summary>
    /// Maps each duration to its Play Store purchase kind; any other enum value falls back to the
    /// 24-hour kind.
    /// </summary>
    PurchaseKind GetPurchaseKind()
    {
        switch (unlimitedLivesType)
        {
            case UnlimitedLivesType.Day1:
                return PurchaseKind.purchase_24h_unlimitedlives_playstore;
            case UnlimitedLivesType.Day3:
                return PurchaseKind.purchase_72h_unlimitedlives_playstore;
            case UnlimitedLivesType.Hour1:
                return PurchaseKind.purchase_1h_unlimitedlives_playstore;
            default:
                return PurchaseKind.purchase_24h_unlimitedlives_playstore;
        }
    }

    void BuyUnlimited()
    {
        Payments.Purchase(GetPurchaseKind());

        GuiBase.UpdateAllResourceListeners();

        Close();
    }

    void Close()
	{
		if (popup != null)
		{
			popup.Close();
		}
	}

}

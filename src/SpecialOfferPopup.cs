using System;
using UnityEngine;

/// <summary>
/// A limited sale: the pack's rubies, its sale and old price, the discount and the time left,
/// which is synced from the sale's own duration. The popup closes when the time runs out; Buy
/// purchases the offered product.
/// </summary>
public class SpecialOfferPopup : IngamePopup
{
	public UILabel valueLabel;
	public UILabel priceLabel;
	public UILabel oldPriceLabel;
	public UILabel discountLabel;
	public CountDown timer;
	public UIButton buyButton;

	public static Action ShowTestPopup = () => ShowPopup(GuiTestUtils.GetRandomSpecialOffer(), GuiTestUtils.GetRandomSpecialOfferDuration());

	public static void ShowPopup(OfferData offer, Func<float> syncSpecialOfferDuration)
	{
		Show(typeof(SpecialOfferPopup), offer, syncSpecialOfferDuration);
	}

	internal static void Show(Type type, OfferData offer, Func<float> syncSpecialOfferDuration)
	{
		if (!PopupManager.PopupExists(type))
		{
			Debug.LogWarning(type + " not found!");
			return;
		}
		SpecialOfferPopup popup = (SpecialOfferPopup)PrefabLibrary.GetPreloadedPopup(type);
		popup.SetOffer(offer, syncSpecialOfferDuration);
		popup.StartAnimation();
	}

	protected virtual void SetOffer(OfferData offer, Func<float> syncSpecialOfferDuration)
	{
		ConfirmPopup.SetText(valueLabel, SpecialSaleManager.GetOfferValue(offer).ToString());
		ConfirmPopup.SetText(priceLabel, string.Format(Localization.Get("SpecialEventActualPrice"), SpecialSaleManager.GetOfferPriceLocalized(offer)));
		ConfirmPopup.SetText(oldPriceLabel, string.Format(Localization.Get("SpecialEventOldPrice"), SpecialSaleManager.GetOfferOriginalPriceLocalized(offer)));
		ConfirmPopup.SetText(discountLabel, string.Format(Localization.Get("SpecialEventDiscountAmount"), SpecialSaleManager.GetOfferDiscount(offer)));
		if (timer != null)
		{
			Action syncTimer = () => timer.SetTimer(syncSpecialOfferDuration(), 0, false, Close);
			syncTimer();
			timer.SetSyncAction(syncTimer);
		}
		if (buyButton != null)
		{
			EventDelegate.Set(buyButton.onClick, () =>
			{
				Payments.Purchase(offer.targetProductId);
				Close();
			});
		}
	}
}

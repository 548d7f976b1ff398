/*
 * Sets up one purchase button on the shop screen. Init reads the item's base amount, bonus,
 * discount and localized price from Payments. When the offer given to SetOffer belongs to this
 * item, Init uses the offer's values instead. It then fills the amount, bonus and price labels and
 * turns the badge frames on or off by comparing the button's position with the badge ids.
 * SetPosition places the button in a grid or a centred column and may read the popup given to
 * SetPopup, so SetOffer and SetPopup must come before Init and SetPosition. SetAction wires the
 * click to a callback that receives the item kind.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuyScreenButton : MonoBehaviour {
	/// <summary>
	/// Shown when GlobalSetup.ShowNoAds holds for the item; in the non-simple layout it takes the
	/// place of BonusLabelName.
	/// </summary>
	public UILabel additionalBonusLabel;
	public UILabel additionalBonusLabel2;
	public UILabel BonusLabelName;
	public UILabel DiscountPercentsLabel;

	public UISprite paymentIcon;

	public GameObject dialogBlue;
	public GameObject dialogAdditional;
	public GameObject dialogRed;
	public GameObject dialogSale;

	private PurchaseKind currentItemType;
	private BuyScreenNew buyScreenPopup;
	/// <summary>
	/// Only used when its originProductId matches the item kind given to Init; otherwise the
	/// Payments values are shown.
	/// </summary>
	private OfferData activeOffer;
	/// <summary>
	/// Alternative amount labels; when there are two or more, Init shows only the one picked by
	/// btnIndex and makes it productLabel.
	/// </summary>
	public List<UILabel> productLabels;

	[Obsolete("Use BuyScreen grid component instead")]
	public int horizontalWidth = 260;
	[Obsolete("Use BuyScreen grid component instead")]
	public int horizontalHeight = 290;
	public bool ListActive;
	public UILabel productLabel;
	public UILabel bonusLabel;
	public UILabel priceLabel;
	public UILabel oldPriceLabel;
	/// <summary>
	/// Set by Init when the popular or second bonus badge, or the last-position frame, is shown;
	/// Init only ever sets these to true.
	/// </summary>
	internal bool isPopular;
	internal bool isLast;
	/// <summary>
	/// True shows base plus bonus as one number and the bonus as a percent; false shows the bonus
	/// as a separate +N ruby amount. Forced to true when there is no bonusLabel.
	/// </summary>
	public bool simplePrices;

	/// <summary>
	/// Clamps the index into the list with a warning: with 3 labels, index 5 becomes 2 and index -1
	/// (from btnIndex 0) becomes 0. Init only calls this when there are at least two labels, so the
	/// list is not empty here.
	/// </summary>
	private void CheckObjects(int labelIndex) {
		if (productLabels.Count <= labelIndex) {
			Debug.LogWarning("Not found product label for " + labelIndex);
			labelIndex = productLabels.Count - 1;
		}
		if (labelIndex < 0) {
			Debug.LogWarning("Not found product label for " + labelIndex);
			labelIndex = 0;
		}
		UILabel productLabel = productLabels[labelIndex];
		NGUITools.SetActive(productLabel.gameObject, true);
		this.productLabel = productLabel;			
	}

	/// <summary>
	/// Zeroes alpha on whichever of UIPanel and UIWidget this object carries; nothing here sets it
	/// back.
	/// </summary>
	internal void SetTransparent() {
		UIPanel panel = gameObject.GetComponent<UIPanel>();
		if (panel !=null) {
			panel.alpha = 0;
		}
		UIWidget widget = gameObject.GetComponent<UIWidget>();
		if (widget != null) {
			widget.alpha = 0;
		}			
	}

	public void Init(PurchaseKind itemType, int btnIndex = 0, int position = 0, float lowestRatio = 0f, int total = 0, int popularId = 2, int additionalBadgeId = -1, int additionalBonus2Id = -1, bool horizontalButtons = false) {

		this.currentItemType = itemType;
		// btnIndex is 1-based: btnIndex 1 selects productLabels[0]. With a single label,
		// productLabel stays as assigned in the inspector.
		if (productLabels.Count>1) {
			foreach (var productLabel in productLabels) {
				NGUITools.SetActive(productLabel.gameObject, false);
			}
			CheckObjects(btnIndex-1);
		}

		var itemBaseValue = Payments.GetItemBaseValue(this.currentItemType);
		var bonus = Payments.GetItemBonusValue(this.currentItemType);

		var priceStr = Payments.GetItemPriceLocalized(currentItemType);
		float itemOriginalPrice = 0f;
		string oldPriceStr = string.Empty;
		int discount = Payments.GetItemDiscount(this.currentItemType);
		bool isActiveOffer = false;
		// The offer replaces the amount and both prices, and zeroes bonus and discount so the
		// bonus label hides in the simple layout.
		if (this.activeOffer != null && this.activeOffer.originProductId == currentItemType) {
			itemBaseValue = SpecialSaleManager.GetOfferValue(activeOffer);
			bonus = 0;
			itemOriginalPrice = SpecialSaleManager.GetOfferOriginalPrice(activeOffer);
			oldPriceStr = string.Format(Localization.Get("SpecialEventOldPrice"), SpecialSaleManager.GetOfferOriginalPriceLocalized(activeOffer));
			priceStr = string.Format(Localization.Get("SpecialEventActualPrice"), SpecialSaleManager.GetOfferPriceLocalized(activeOffer));
			if (DiscountPercentsLabel != null) {
				DiscountPercentsLabel.text = string.Format(Localization.Get("SpecialEventDiscountAmount"), SpecialSaleManager.GetOfferDiscount(activeOffer));
			}
			discount = 0;
			isActiveOffer = true;
		}
		// The ruby multiplier applies to the base value only, after any offer value is swapped in;
		// the bonus is left as is.
		itemBaseValue = Payments.ApplyRubyMultiplier(itemBaseValue);
		// Must run before SyncBonusLabel and the amount text, which both branch on simplePrices.
		if (bonusLabel == null) {
			simplePrices = true;
		}
		SyncBonusLabel(itemBaseValue, bonus, discount, horizontalButtons);
		// Example: base 100 and bonus 20 show 120 in the simple layout, or 100 [ruby] with +20 in
		// bonusLabel otherwise.
		if (simplePrices) {
			productLabel.text = (itemBaseValue + bonus).ToString();
		} else {
			productLabel.text = itemBaseValue + " [ruby]";
		}		
		print("Showing buyScreenButton for: Base: " + itemBaseValue + " Bonus: " + bonus);
		priceLabel.text = priceStr;
		if (oldPriceLabel != null) {
			// The old price only shows for an offer, since itemOriginalPrice stays 0 without one.
			if (itemOriginalPrice > 0) {
				oldPriceLabel.text = oldPriceStr;
			} else {
				oldPriceLabel.text = string.Empty;
			}			
		}

		string partnerCurrencyIcon = Payments.GetPartnerCurrencyIcon();
		if (paymentIcon != null) {
			SdUtils.SetSpriteName(paymentIcon.gameObject, partnerCurrencyIcon);
		}

		bool addBadgeShowNoAds = GlobalSetup.ShowNoAds(currentItemType);
		if (simplePrices) {
			if (additionalBonusLabel !=null) {
				if (addBadgeShowNoAds) {
					NGUITools.SetActiveSelf(additionalBonusLabel.gameObject, true);
				} else {
					NGUITools.SetActiveSelf(additionalBonusLabel.gameObject, false);
				}
			}
		} else {
			if (additionalBonusLabel !=null && BonusLabelName != null) {
				if (addBadgeShowNoAds) {
					NGUITools.SetActiveSelf(additionalBonusLabel.gameObject, true);
					NGUITools.SetActiveSelf(BonusLabelName.gameObject, false);
				} else {
					NGUITools.SetActiveSelf(additionalBonusLabel.gameObject, false);
					NGUITools.SetActiveSelf(BonusLabelName.gameObject, true);
				}
			}			
		}

		// position is this button's index in the list. Each badge goes to the button whose position
		// equals its id, so the -1 defaults match no button. The red badge goes to the last
		// button: with total 5, that is position 4.
		bool show2AddBadge = additionalBonus2Id == position;
		bool showPopularBadge = popularId == position;
		bool showAddBadge = additionalBadgeId == position;
		bool showDiscountBadge = total - 1 == position;

		if (additionalBonusLabel2 != null) {
			if (show2AddBadge) {
				NGUITools.SetActiveSelf(additionalBonusLabel2.gameObject, true);
				isPopular = true;
			} else {
				NGUITools.SetActiveSelf(additionalBonusLabel2.gameObject, false);
			}
		}

		// An offer on this item shows the sale frame instead of the blue one, and this branch then
		// leaves isPopular unset.
		if (isActiveOffer && dialogSale != null) {
			NGUITools.SetActiveSelf(dialogSale, true);
			NGUITools.SetActiveSelf(dialogBlue, false);
		} else {
			if (dialogSale != null) {
				NGUITools.SetActiveSelf(dialogSale, false);
			}
			if (showPopularBadge) {
				NGUITools.SetActiveSelf(dialogBlue, true);
				isPopular = true;
			} else {
				NGUITools.SetActiveSelf(dialogBlue, false);
			}
		}
		
		if (dialogAdditional != null) {
			if (showAddBadge) {
				NGUITools.SetActiveSelf(dialogAdditional, true);
			} else {
				NGUITools.SetActiveSelf(dialogAdditional, false);
			}			
		}

		// With the default total of 0 the last position is -1, which matches no button.
		if (showDiscountBadge) {
			isLast = true;
			NGUITools.SetActiveSelf(dialogRed, true);
		} else {
			NGUITools.SetActiveSelf(dialogRed, false);
		}
	}

	/// <summary>
	/// Does nothing without bonusLabel. In the simple layout a discount takes priority over the
	/// bonus. A bonus is shown as a truncated percent of the multiplied base: bonus 25 on base 100
	/// gives 25, and bonus 10 on base 30 gives 33.
	/// </summary>
	private void SyncBonusLabel(int itemBaseValue, int bonus, int discount, bool horizontalButtons) {
		if (bonusLabel != null) {
			if (simplePrices) {
				if (discount > 0) {
					NGUITools.SetActiveSelf(bonusLabel.gameObject, true);
					bonusLabel.text = string.Format(Localization.Get("BonusFree"), discount);
				} else if (bonus > 0) {
					NGUITools.SetActiveSelf(bonusLabel.gameObject, true);
					bonusLabel.text = string.Format(Localization.Get("BonusFree"), (int) (bonus / (float) itemBaseValue*100));
				} else {
					NGUITools.SetActiveSelf(bonusLabel.gameObject, false);
				}
			} else {
				if (bonus > 0) {
					NGUITools.SetActiveSelf(bonusLabel.gameObject, true);
					// Horizontal buttons use the smaller ruby sprite tag.
					if (horizontalButtons) {
						bonusLabel.text = "+" + bonus + " [rubysmall]";
					} else {
						bonusLabel.text = "+" + bonus + " [ruby]";
					}
				} else {
					NGUITools.SetActiveSelf(bonusLabel.gameObject, false);
					productLabel.text = itemBaseValue + " [ruby]";
				}				
			}			
		}
	}

	private void OnDisable() {
	}

	/// <summary>
	/// Horizontal layout fills rows left to right. With 3 per row, position 4 lands in column 1, row 1,
	/// at (260, -290). A count of 0 picks 3 or 2 per row from the popup's wideScreen flag. Vertical
	/// layout centres the list on y 0: with total 5, position 0 sits at 180 and position 4 at -180.
	/// </summary>
	internal void SetPosition(int position, int total, bool horizontalButtons = false, int horizontalButtonsCountPerRow = 0) {
		if (horizontalButtons) {
			var buttonsPerRow = horizontalButtonsCountPerRow;
			// A zero count needs SetPopup to have been called first, since buyScreenPopup is read
			// here.
			if (buttonsPerRow == 0) {
				if (buyScreenPopup.wideScreen) {
					buttonsPerRow = 3;
				} else {
					buttonsPerRow = 2;
				}
			}
			transform.localPosition = new Vector3(position % buttonsPerRow * horizontalWidth, -(position / buttonsPerRow * horizontalHeight));
		} else {
			// Spacing is 90 units, and an even total centres between the two middle buttons: with
			// total 4, positions 0 to 3 sit at 135, 45, -45 and -135.
			transform.localPosition = new Vector3(0, -(position - ((total - 1) / 2f)) * 90);
		}

	}

	public void SetAction(Action<PurchaseKind> action) {
		UIButton button = gameObject.GetComponent<UIButton>();

		if (button == null) {
			Debug.LogError("Button not found!");
			return;
		} else {
			// The lambda reads currentItemType when clicked, so the kind from the latest Init is
			// passed even if SetAction ran first.
			EventDelegate.Set(button.onClick, () => action(currentItemType));
		}
	}

	public void SetPopup(BuyScreenNew buyScreenNew) {
		buyScreenPopup = buyScreenNew;
	}

	public void SetOffer(OfferData newActiveOffer) {
		activeOffer = newActiveOffer;
	}
}

/*
 * Fills a shop row from a BuyItemObject: image, header, description, counts and the ruby price on
 * the buy button. Buy hands two callbacks to the object's own Buy. ReInit redraws the row from the
 * same object, and ClosePopup runs the onClose given to InitButton.
 */
using System;
using UnityEngine;

public class BuyScreenItemButton : MonoBehaviour {
	public UILabel headerLabel;
	public UILabel descrLabel;

	public UISprite icon;
	public UI2DSprite icon2D;
	public UITexture iconTexture;

	public UILabel itemCountDescr;
	public UILabel itemCountSmall;
	[Required]
	public PriceButton buyButton;

	private BuyItemObject buyItemObject;
	private Action onClose;

	public void InitButton(BuyItemObject buyItemObject, Action onClose) {
		this.onClose = onClose;
		SetBuyItemObject(buyItemObject);
	}

	private void ClosePopup() {
		if (onClose != null) {
			onClose();
		}
	}

	public void Buy() {
		buyItemObject.Buy(ReInit, ClosePopup);
	}

	private void ReInit() {
		SetBuyItemObject(buyItemObject);
	}

	/// <summary>
	/// Each redraw reads every value afresh from the object, so a count changed by a purchase shows
	/// after ReInit.
	/// </summary>
	private void SetBuyItemObject(BuyItemObject newBuyItemObject) {
	    buyItemObject = newBuyItemObject;
	    buyItemObject.SetImage(icon, icon2D, iconTexture);
	    buyItemObject.GetHeader(headerLabel);
	    buyItemObject.GetDescr(descrLabel);
	    itemCountSmall.text = buyItemObject.GetCount();
	    itemCountDescr.text = buyItemObject.GetCountText();
	    buyButton.SetPrice(buyItemObject.GetPrice(), RewardType.RUBIES);
	    buyButton.SetText(buyItemObject.GetPriceText());
	    buyButton.SetAction(Buy);
	}		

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
}

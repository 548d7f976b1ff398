/*
 * Shows one booster offer in a shop list and buys or casts it. InitButton stores the close
 * callback, picks a unit image from the current level's race and draws the row from the booster
 * kind. Buy tries to take the ruby price from Wealth. On success, or in PvP, it reports the
 * purchase with the pack size and price and redraws the row; otherwise it starts a fast purchase
 * or opens the ruby shop. CastBooster casts through the game logic, redraws and then closes.
 */
using System;
using UnityEngine;

public class BuySpellButton : MonoBehaviour {
	public UILabel spellName;
	public UILabel spellDescr;
	public UISprite spellIcon;
	public UILabel spellCount;
	public UILabel spellCountSmall;
	public UIButton spellUseButton;
	[Required]
	public PriceButton priceButton;
	private SpellKind spellKind;
	
	private const bool InstantCast = true;
	private const bool CastDialogAfterBuy = false;

	public UI2DSprite unitTexture;

	private LevelConfigAbstract currentLevel;
	private Action onClose;

	public void InitButton(SpellKind spellKind, Action onClose) {
		this.onClose = onClose;
		SetLevel(The.levelAbstract);
		SetSpellKind(spellKind);
	}
	
	private void SetLevel(LevelConfigAbstract levelConfig) {
		currentLevel = levelConfig;
		if (unitTexture != null && currentLevel != null) {
			var unitMonsterKind = Races.RaceMonster(currentLevel.GetRace());
			SetUnitTexture(unitTexture, unitMonsterKind);
		}
	}

	/// <summary>
	/// Resetting tweenFactor to 0 before PlayForward restarts the position tween from its beginning
	/// each time the row is set up.
	/// </summary>
	private void SetUnitTexture(UI2DSprite unitTexture, MonsterKind unitMonsterKind) {
		VersusImages.SetTexture(unitTexture, ref unitMonsterKind, VersusImageKind.Small);

		TweenPosition tweenPosition = unitTexture.GetComponent<TweenPosition>();
		if (tweenPosition != null) {
			tweenPosition.tweenFactor = 0;
			tweenPosition.PlayForward();
			tweenPosition.enabled = true;
		}
	}

	/// <summary>
	/// Redraws the row for the same booster kind so the count and use button reflect the new
	/// amount; it does not close anything.
	/// </summary>
	private void Close() {
		SetSpellKind(spellKind);
	}

	private void ClosePopup() {
		if (onClose != null) {
			onClose();
		}
	}

	public void Buy() {
		int price = The.rubySetup.GetBoosterPrice(spellKind);
		if (Wealth.Consume(WealthType.RUBIES, price, TransactionType.ConvertRubies)) {
			GlobalLogic.OnBoosterBought(spellKind, The.rubySetup.GetBoosterCount(spellKind), price);
			Close();
		} else {
			if (The.gameKind == GameKind.PvP) {
				GlobalLogic.OnBoosterBought(spellKind, The.rubySetup.GetBoosterCount(spellKind), price);
				Close();
			} else {
				PurchaseKind purchaseKind;
				// UseFastPurchase supplies through its out value the payment product to buy
				// directly; when it returns false the player is sent to the ruby shop tab.
				bool fastPurchase = The.rubySetup.UseFastPurchase(spellKind, out purchaseKind);
				if (fastPurchase) {
					Payments.Purchase(purchaseKind);
				} else {
					PopupManager.OpenShop(ShopFocusType.Ruby);
				}				
			}
		}
	}

	public void CastBooster() {
		The.gameLogicAbstract.CastBooster(spellKind);
		Close();
		ClosePopup();
	}

	/// <summary>
	/// The sprite name and description key come from the enum name: a kind named X uses sprite
	/// BoosterX and key XDescr. The use button only shows while the player owns at least one.
	/// </summary>
	private void SetSpellKind(SpellKind newSpellKind) {
		spellKind = newSpellKind;
		spellIcon.spriteName = "Booster" + spellKind;
		spellIcon.MakePixelPerfect();
		spellName.text = LanguageUtils.GetUnits(1, spellKind.ToString());
		if (spellDescr != null) {
			UIUtils.Localize(spellDescr, spellKind + "Descr");
		}
		int boosterCount = GlobalLogic.GetBoosterCount(spellKind);
		spellCountSmall.text = boosterCount.ToString();
		spellCount.text = string.Format(Localization.Get("YouHaveSpellCount"), boosterCount,
		                                LanguageUtils.GetUnits(boosterCount, spellKind.ToString()));
		if (spellUseButton != null) {
			if (boosterCount > 0) {
				NGUITools.SetActiveSelf(spellUseButton.gameObject, true);
			} else {
				NGUITools.SetActiveSelf(spellUseButton.gameObject, false);
			}
		}
		priceButton.Show();
		var boosterCountValue = The.rubySetup.GetBoosterCount(spellKind);
		var boosterPriceValue = The.rubySetup.GetBoosterPrice(spellKind);
		priceButton.SetPrice(boosterPriceValue, RewardType.RUBIES);
		priceButton.SetText(string.Format(Localization.Get("BuySpellCountPriceSimple"), boosterCountValue));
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

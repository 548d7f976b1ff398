/*
 * Shows a booster (spell) popup with its icon, owned count, use button, ruby price button and an
 * optional tutorial for each spell. ShowPopup either redirects to BuySpellPopup or configures the
 * reused popup through SetSpellKind, SetLevel, SetTutorial and SetOnlyUse before animating. Buy
 * spends rubies and then, depending on the flags stored by ShowPopup, refreshes in place, casts,
 * reopens the popup or closes; CastBooster closes and casts. SpellPopupTutorial keeps active only
 * the tutorial objects for the chosen spell kind.
 */
using System;
using UnityEngine;

/// <summary>
/// Pairs a spell kind with its tutorial object and can be edited in the inspector.
/// </summary>
[Serializable]
public class TutorialObject
{
    public SpellKind spellKind;
    public GameObject go;
}

public class SpellPopupTutorial : MonoBehaviour
{
    public System.Collections.Generic.List<TutorialObject> tutorials = new System.Collections.Generic.List<TutorialObject>();

    private int activeId;
    
    /// <summary>
    /// Activates every entry matching the kind and deactivates the rest. activeId ends at the last
    /// match, or 0 when nothing matches.
    /// </summary>
    public void ShowTutorial(SpellKind spellKind)
    {
        int i = 0;
        activeId = 0;
	    foreach (var tutorialObject in tutorials)
	    {
	        if (tutorialObject.spellKind == spellKind)
	        {
                activeId = i;
	            NGUITools.SetActive(tutorialObject.go, true);
	        }
	        else
	        {
                NGUITools.SetActive(tutorialObject.go, false);
	        }
	        i++;
	    }
    }
    
    public void ShowTutorialInt()
    {
        // Steps to the next entry and wraps to 0 past the end; for example, with 3 entries, 2
        // becomes 0. At least one entry is needed for the index below.
        activeId++;
        if (activeId >= tutorials.Count)
        {
            activeId = 0;
        }
        ShowTutorial(tutorials[activeId].spellKind);
    }
    
    public void DisableAll()
    {
        // Matching SpellKind.None hides every entry not tagged with None.
        ShowTutorial(SpellKind.None);
    }
}

public class SpellPopup : IngamePopup
{
	public UILabel spellName;
	public UILabel spellDescr;
	public UISprite spellIcon;
	public UILabel spellCount;
	public UILabel spellCountSmall;
	public UIButton spellUseButton;
	[Required]
	public PriceButton priceButton;
    public UIButton resourceAddButton;
	[Required]
	public TutorialButton tutorialButton;
	public SpellPopupTutorial Tutorial;
	private SpellKind spellKind;
	protected bool castDialogAfterBuy = true;
	protected bool instantCast;
    public bool updateAndStayAfterBuy;
    public bool dontEnDisableButtons;
    public UIGrid ButtonGrid;
    public UI2DSprite unitTexture;

    /// <summary>
    /// True unless dontEnDisableButtons is set, in which case the buy, close and add buttons are
    /// left untouched.
    /// </summary>
    private bool canDisableAndHideButtons
    {
        get { return !dontEnDisableButtons; }
    }
    
    private LevelConfigAbstract currentLevel;

	public static void ShowPopup(SpellKind spellKind, System.Action onClose = null, bool showBuyPopup = false,
		bool instantCast = false, bool castDialogAfterBuy = true, bool onlyUse = true, bool showFinger = false)
	{
		// The buy popup opens instead only when it was requested and the player owns none of this
		// booster.
		if (showBuyPopup && GlobalLogic.GetBoosterCount(spellKind) <= 0)
		{
			BuySpellPopup.ShowPopup(spellKind, true, onClose);
		}
		else
		{
			SpellPopup popup = (SpellPopup)PrefabLibrary.GetPreloadedPopup(typeof(SpellPopup));
			popup.SetSpellKind(spellKind);
			popup.SetLevel(The.levelAbstract);
			popup.SetTutorial(showFinger: showFinger);
			popup.SetOnlyUse(onlyUse);
			popup.instantCast = instantCast;
			popup.castDialogAfterBuy = castDialogAfterBuy;
            popup.onClose = onClose;

			popup.StartAnimation();
			
		}
	}

	private void SetOnlyUse(bool onlyUse)
	{
		// In use-only mode, the buy, close and add buttons are disabled and the tutorial finger is
		// forced on.
		if (onlyUse && canDisableAndHideButtons)
		{
			if(priceButton!=null)priceButton.Disable();
			UIUtils.SetEnabled(CloseCross, false);
			UIUtils.SetEnabled(CloseButton, false);
            UIUtils.SetEnabled (resourceAddButton, false);
            SetTutorial(true);
        }
	}

	private void SetTutorial(bool showFinger)
	{
		if (showFinger && tutorialButton != null)
		{
			tutorialButton.Activate();
		}
	}

	protected internal override int GetMinVersion()
	{
		return 10;
	}
	
	/// <summary>
	/// Reports 10, matching the minimum, only when both required buttons are assigned; otherwise it
	/// reports 0.
	/// </summary>
	protected internal override int GetVersion()
	{
		if (tutorialButton != null && priceButton != null)
		{
			return 10;
		}
		else
		{
			return 0;
		}
	}

    public void SetLevel(LevelConfigAbstract levelConfig)
    {
        currentLevel = levelConfig;
        if (unitTexture != null && currentLevel != null)
        {
            MonsterKind unitMK = Races.RaceMonster(currentLevel.GetRace());
            SetUnitTexture(unitTexture, unitMK);
        }
    }

    public void SetUnitTexture(UI2DSprite unitTexture, MonsterKind unitMonsterKind)
    {
        VersusImages.SetTexture(unitTexture, ref unitMonsterKind, VersusImageKind.Small);

        TweenPosition tp = unitTexture.GetComponent<TweenPosition>();

        if (tp != null)
        {
            // Rewinding to factor 0 before playing forward restarts the unit image's tween on
            // every show.
            tp.tweenFactor = 0f;
            tp.PlayForward();
            tp.enabled = true;
        }
    }

	public void CastBooster()
	{
		Close();
        The.gameLogicAbstract.CastBooster(spellKind);
	}

	public void Buy()
	{
		int price = The.rubySetup.GetBoosterPrice(spellKind);
		// When the payment succeeds, the purchase is recorded and one of three flows runs, chosen
		// by the stored flags.
		if (Wealth.Consume(WealthType.RUBIES, price, TransactionType.ConvertRubies))
		{
			GlobalLogic.OnBoosterBought(spellKind, The.rubySetup.GetBoosterCount(spellKind), price);

            if (updateAndStayAfterBuy)
			{
			   SetSpellKind(spellKind);
               BoosterPanel.UpdateBoosterButton(spellKind);
			}
			else if (castDialogAfterBuy)
			{
				if(instantCast)
				{
					Close();
					The.gameLogicAbstract.CastBooster (spellKind);
                    BoosterPanel.UpdateBoosterButton(spellKind);
                }
				else
				{
					// Shows the spell popup again with Close as its close callback, so the bought
					// booster can be used.
					ShowPopup(spellKind, Close, showBuyPopup: false, instantCast: false, castDialogAfterBuy: true);
				}
			}
			else
			{
				Close();
			}
		}
		else
		{
			// In the OpenSource game kind, a failed ruby payment still records the booster
			// purchase and runs the same flows.
			if (The.gameKind == GameKind.OpenSource)
			{
				GlobalLogic.OnBoosterBought(spellKind, The.rubySetup.GetBoosterCount(spellKind), price);

				if (updateAndStayAfterBuy)
				{
					SetSpellKind(spellKind);
				}
				else if (castDialogAfterBuy)
				{
					if(instantCast)
					{
						Close();
						The.gameLogicAbstract.CastBooster (spellKind);
					}
					else
					{
						ShowPopup(spellKind, Close, showBuyPopup: false, instantCast: false, castDialogAfterBuy: true);
					}
				}
				else
				{
					Close();
				}
			}
			else
			{
				PurchaseKind purchaseKind;
				// Otherwise either a direct purchase is started or the ruby shop opens.
				if(The.rubySetup.UseFastPurchase(spellKind, out purchaseKind))
				{
					Payments.Purchase(purchaseKind);
				}
				else
				{
					PopupManager.OpenShop(ShopFocusType.Ruby);
				}
			}
		}
	}

	protected internal override bool AutofocusSetFromCode()
	{
		return true;
	}

	public void SetSpellKind(SpellKind newSpellKind)
	{
		spellKind = newSpellKind;
		if (spellIcon != null)
		{
			// The sprite and localization keys come from the enum name, so kind X gives the sprite
			// "BoosterX" and the key "XDescr".
			spellIcon.spriteName = "Booster" + spellKind;
			spellIcon.MakePixelPerfect();
		}
		if (spellName != null)
		{
			spellName.text = LanguageUtils.GetUnits(1, spellKind.ToString());
		}
		if (spellDescr != null)
		{
			UIUtils.Localize (spellDescr, spellKind + "Descr");
		}
		int count = GlobalLogic.GetBoosterCount(spellKind);
		spellCountSmall.text = count.ToString();
		spellCount.text = string.Format(Localization.Get("YouHaveSpellCount"), ": " + count, string.Empty);
		if (priceButton != null)
		{
			priceButton.SetAction(delegate
			{
				Buy();
			});
		}

		// With boosters owned, focus goes to the enabled use button and the price button hides.
		// With none owned, use is disabled and focus goes to the price button.
		if (count > 0)
		{
			SetAutoFocusButton(spellUseButton.gameObject);
			UIUtils.SetEnabled(spellUseButton, true);

			if (canDisableAndHideButtons )
			{
				if (priceButton != null)
				{
					priceButton.Hide();
				}
			}
		}
		else
		{
			UIUtils.SetEnabled(spellUseButton, false);
			if (priceButton != null)
			{
				priceButton.SetAutoFocus(this);
			}
		}
		
		// The grid is repositioned after buttons are shown or hidden, so its layout matches the
		// visible buttons.
		RepositionButtons();

		int price = The.rubySetup.GetBoosterPrice(spellKind);
		string nextText = string.Format (Localization.Get ("BuySpellCountPriceSimple"), string.Empty);
		if (priceButton != null)
		{
			priceButton.SetText (nextText);
			priceButton.SetPrice (price, RewardType.RUBIES);
		}
		if(Tutorial!=null)
		{
			Tutorial.ShowTutorial(spellKind);
		}
	}

	private void RepositionButtons()
	{
		if (ButtonGrid != null)
		{
			ButtonGrid.ForceReposition();
		}
	}
}

/*
 * Holds the economy tuning for rubies, gold, lives and boosters, plus the shop entries built from
 * it. RubySetupAbstract gives overridable defaults and leaves prices, counts and exchange tables
 * to subclasses. GoldPackConfig and BuyItemObjectSpell read those values back through
 * The.rubySetup. A booster purchase starts in GetBuyItemsList, which wraps each booster kind in a
 * BuyItemObjectSpell; its Buy method then spends rubies or sends the player to a purchase or to
 * the ruby shop.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pairs a gold pack with a gold amount and a ruby amount.
/// </summary>
public class GoldPackConfig
{
    public GoldPack Pack;
    public int Gold;
    public int Ruby;

    /// <summary>
    /// Gold above what the ruby amount converts to at RubiesToGoldRatio; with the default ratio of
    /// 1000, Gold 12000 and Ruby 10 give 2000. The result is negative when Gold falls below the
    /// converted amount.
    /// </summary>
    public int GetBonusGold()
    {
        return Gold - The.rubySetup.RubiesToGoldRatio*Ruby;
    }
}

public abstract class RubySetupAbstract
{
    public virtual int MaxLives
    {
        get { return 5; }
    }

    public virtual int LifeIncomeDelay
    {
        get
        {
            // Thirty minutes per life; with fast refill active and the default multiplier of 0.5
            // the delay is 900 seconds, and the int cast truncates any fraction toward zero.
            var refillSeconds = 60*30;
            return Integration.FastRefillActive() ? (int) (refillSeconds*LifeRefillMultiplier) : refillSeconds;
        }
    }

    public virtual float LifeRefillMultiplier
    {
        get { return 0.5f; }
    }

    public virtual float GiftsInterval
    {
        get { return 86400.0f; }
    }

    public virtual int StarToRubyRatio
    {
        get { return 5; }
    }

    public virtual int LifeToRubyRatio
    {
        get { return 5; }
    }

    public virtual int RubiesToGoldRatio
    {
        get { return 1000; }
    }

    public virtual int WealthUpdateTimeout
    {
        get { return 5; }
    }

    public virtual int CampaignUnlockerPrice
    {
        get { return 0; }
    }

    public virtual int KeyPrice
    {
        get { return 8; }
    }

    public virtual int LevelUnlockPrice
    {
        get { return 80; }
    }

    public virtual int GetRubyRewardForMissionOnce(Campaign campaign, int level)
    {
        return 0;
    }

    public virtual int GetRubyRewardForMissionEveryWin(Campaign campaign, int level)
    {
        return 0;
    }

    public abstract int GetBoosterPrice(SpellKind spellKind);

    public abstract int GetBoosterCount(SpellKind spellKind);

    public abstract List<GoldPackConfig> GoldExchangeRates { get; }

    public abstract GoldPackConfig GetGoldExchangeRate(GoldPack pack);

    public abstract List<SpellKind> GetBoosters();

    public abstract List<KeyValuePair<int, int>> StarsExchangeRates { get; }

    public abstract int GetStarsExchangeRate(int stars);

    public abstract int StartingRubies();

    public virtual bool UseFastPurchase(SpellKind spellKind, out PurchaseKind type)
    {
        type = PurchaseKind.None;
        return false;
    }

    /// <summary>
    /// Picks the cheapest ruby pack whose value is at least price: with pack values 50, 100 and 500
    /// and a price of 80, the 100 pack wins. On a tie the first pack found is kept, and
    /// PurchaseKind.None comes back when no pack is large enough.
    /// </summary>
    public PurchaseKind GetMinimalPack(int price)
    {
        var minprice = int.MaxValue;
        PurchaseKind item = PurchaseKind.None;
        foreach (var it in The.paymentService.GetAllRubiesPacks())
        {
            var value1 = Payments.GetItemValue(it);
            if (value1 < minprice && value1 >= price)
            {
                minprice = value1;
                item = it;
            }
        }

        return item;
    }

    public virtual System.Collections.Generic.List<BuyItemObject> GetBuyItemsList()
    {
        var objects = new List<BuyItemObject>();
        // Reads the booster list through The.rubySetup rather than this instance, so the active
        // setup decides what the shop contains.
        var boosters = The.rubySetup.GetBoosters();
        foreach (var boosterType in boosters)
        {
            BuyItemObject bo = BuyItemObjectSpell.Convert(boosterType);
            objects.Add(bo);
        }
        return objects;
    }
}

/// <summary>
/// Shop entry contract: fills the given labels and icons, and runs a purchase with callbacks for
/// refreshing the view and closing the popup.
/// </summary>
public abstract class BuyItemObject
{
    public abstract void Buy(Action newReinit, Action newClosePopup);

    public abstract void GetHeader(UILabel spellName);

    public abstract void GetDescr(UILabel spellDescr);

    public abstract string GetCount();
    public abstract string GetCountText();

    public abstract int GetPrice();
    public abstract string GetPriceText();

    public abstract void SetImage(UISprite icon, UI2DSprite icon2D, UITexture iconTexture);
}

public class BuyItemObjectSpell : BuyItemObject
{
    private SpellKind spellKind;
    private Action ReInitAction;
    private Action closePopupAction;

    public static BuyItemObjectSpell Convert(SpellKind spellKind)
    {
        return new BuyItemObjectSpell {spellKind = spellKind};
    }

    private string GetSpriteName()
    {
        return "Booster" + spellKind;
    }

    public override void SetImage(UISprite icon, UI2DSprite icon2D, UITexture iconTexture)
    {
        // Shows only the sprite icon, named from the booster kind, and hides the 2D-sprite and
        // texture alternatives.
        SdUtils.SetSpriteName(icon.gameObject, GetSpriteName());
        icon.MakePixelPerfect();
        NGUITools.SetActive(icon2D.gameObject, false);
        NGUITools.SetActive(iconTexture.gameObject, false);
    }

    private void ReInit()
    {
        if (ReInitAction != null)
            ReInitAction();
    }

    private void ClosePopup()
    {
        if (closePopupAction != null)
            closePopupAction();
    }

    /// <summary>
    /// Stores the callbacks first so that ReInit and ClosePopup use the ones passed to this call.
    /// When Wealth.Consume takes the price in rubies, the booster is recorded with its pack count
    /// and price, and a popup confirms it.
    /// </summary>
    public override void Buy(Action newReinit, Action newClosePopup)
    {
        ReInitAction = newReinit;
        closePopupAction = newClosePopup;
        var rubyPrice = The.rubySetup.GetBoosterPrice(spellKind);

        if (Wealth.Consume(WealthType.RUBIES, rubyPrice, TransactionType.ConvertRubies))
        {
            GlobalLogic.OnBoosterBought(spellKind, The.rubySetup.GetBoosterCount(spellKind), rubyPrice);

            SmallItemPopup.ShowPopup(GetSpriteName(),
                GetHeaderText(), "You got a spell!!",
                string.Empty, null,
                string.Empty, null);
            ReInit();
        }
        else if (The.gameKind == GameKind.Dev)
        {
            // In the Dev game kind the booster is granted the same way even though no rubies were
            // consumed.
            GlobalLogic.OnBoosterBought(spellKind, The.rubySetup.GetBoosterCount(spellKind), rubyPrice);

            SmallItemPopup.ShowPopup(GetSpriteName(),
                GetHeaderText(), "You got a spell!!",
                string.Empty, null,
                string.Empty, null);
            ReInit();
        }
        else
        {
            // Otherwise the subclass may name a purchase to start directly; if it does not, the
            // ruby shop opens. The view is refreshed in either case.
            PurchaseKind type;
            if (The.rubySetup.UseFastPurchase(spellKind, out type))
            {
                Payments.Purchase(type);
            }
            else
            {
                PopupManager.OpenShop(ShopFocusType.Ruby);
            }
            ReInit();
        }
    }

    private string GetHeaderText()
    {
        return LanguageUtils.GetUnits(1, spellKind.ToString());
    }

    public override void GetHeader(UILabel spellName)
    {
        if (spellName != null)
        {
            spellName.text = GetHeaderText();
        }
    }

    public override void GetDescr(UILabel spellDescr)
    {
        if (spellDescr != null)
        {
            spellDescr.Localize(spellKind + "Descr");
        }
    }

    public override string GetCount()
    {
        return GlobalLogic.GetBoosterCount(spellKind).ToString();
    }

    public override string GetCountText()
    {
        // The count is passed both as a format argument and to GetUnits so that the unit word
        // agrees with the number.
        var count = GlobalLogic.GetBoosterCount(spellKind);
        return String.Format(Localization.Get("YouHaveSpellCount"), count,
            LanguageUtils.GetUnits(count, spellKind.ToString()));
    }

    public override int GetPrice()
    {
        return The.rubySetup.GetBoosterPrice(spellKind);
    }

    public override string GetPriceText()
    {
        // The text shows the number of boosters per purchase, not the ruby price.
        var count = The.rubySetup.GetBoosterCount(spellKind);
        return String.Format(Localization.Get("BuySpellCountPriceSimple"),
            count
            );
    }
}

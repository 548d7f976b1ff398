/*
 * A static front end for purchases and prices. CreatePaymentService stores the factory's service
 * in The.paymentService, which InitPaymentService, Purchase and PurchaseMade then call directly,
 * so it must run first. The service-backed getters check PaymentServiceExists instead and return
 * an empty string, or 1, when it is missing. Purchase may swap the requested product for an active
 * custom price or special offer target, and GetItemValue maps such a target back to its origin.
 * PurchaseMade grants what each product kind gives, saves wealth, reports a purchase statistic and
 * then notifies SpecialSaleManager. Ruby, discount and bonus numbers come from the current partner
 * config's price table.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public static class Payments
{
    public static void CreatePaymentService(GameObject holder)
    {
        The.paymentService = PaymentSystemFactory.CreatePaymentService(holder, string.Empty, false);
        // ParseParams runs only when the factory produced a service.
        if (!The.paymentService) //couldnt find any implementation of PaymentService at this point :)
            return;
        The.paymentService.ParseParams(string.Empty);
    }

    public static void InitPaymentService()
    {
        // Failures during Init are logged and swallowed, so startup continues even if the service
        // did not initialize.
        try
        {
            The.paymentService.Init(string.Empty);
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }

    public static void PurchaseMade(PurchaseKind type, int balance, int amountAdded, string receipt = "", string isoCurrencySymbol = "", string priceInLocalCurrency = "")
    {
        // The campaign index is read before any reward is granted, and each statistic reports its
        // total index, or 0 when there is none.
        var campaignIndex = ProgressLogic.GetMaxUnlockedLevelAndCampaign();
        switch (type)
        {
            case PurchaseKind.premium_account:
            case PurchaseKind.premium_account_subscription:
                // Premium kinds set the no-ads pref as well as granting their own enchant.
                Prefs.SetInt(PrefsKind.noads, 1);
                Prefs.Save();
                Wealth.GiveEnchant(type == PurchaseKind.premium_account ? WealthType.PREMIUM_ACCOUNT : WealthType.PREMIUM_ACCOUNT_SUBSCRIPTION);
                Wealth.SaveCurrentState();
                
                if (Auth.loginData != null)
                {
                    // Premium bonuses are added to the login data only when it exists, but the
                    // popup below is shown either way.
                    Auth.loginData.bonuses.AddRange(Bonuses.ProcessAndGetPremiumBonuses());
                }
                else
                {
                    Debug.LogError("Auth.loginData is null!");
                }
                
                Integration.ShowGiftsAndBonusesPopup();

                Wealth.SaveCurrentState();
                // The statistic uses the service's localized price directly, without the
                // configured-price fallback that GetItemPriceLocalized in this class applies.
                PurchaseEventStat.PurchaseStat(type.ToString(), receipt, The.paymentService.GetItemPriceLocalized(type), campaignIndex != null ? campaignIndex.GetTotalIndex() : 0, 0, amountAdded, 1, isoCurrencySymbol, priceInLocalCurrency);
                GuiBase.UpdateAllResourceListeners();
                break;
            case PurchaseKind.no_ads:
                Prefs.SetInt(PrefsKind.noads, 1);
                Prefs.Save();
                Wealth.GiveEnchant(WealthType.NO_ADS);
                Wealth.SaveCurrentState();
                PurchaseEventStat.PurchaseStat(type.ToString(), receipt, The.paymentService.GetItemPriceLocalized(type), campaignIndex != null ? campaignIndex.GetTotalIndex() : 0, 0, amountAdded, 0, isoCurrencySymbol, priceInLocalCurrency);
                break;
            case PurchaseKind.purchase_1h_unlimitedlives_playstore:
                // The three timed products grant unlimited lives for 1, 24 and 72 hours.
                Wealth.GiveEnchant(WealthType.UNLIMITED_LIVES, new TimeSpan(1, 0, 0));
                Wealth.SaveCurrentState();
                PurchaseEventStat.PurchaseStat(type.ToString(), receipt, The.paymentService.GetItemPriceLocalized(type), campaignIndex != null ? campaignIndex.GetTotalIndex() : 0, 0, amountAdded, 0, isoCurrencySymbol, priceInLocalCurrency);
                break;
            case PurchaseKind.purchase_24h_unlimitedlives_playstore:
                Wealth.GiveEnchant(WealthType.UNLIMITED_LIVES, new TimeSpan(24, 0, 0));
                Wealth.SaveCurrentState();
                PurchaseEventStat.PurchaseStat(type.ToString(), receipt, The.paymentService.GetItemPriceLocalized(type), campaignIndex != null ? campaignIndex.GetTotalIndex() : 0, 0, amountAdded, 0, isoCurrencySymbol, priceInLocalCurrency);
                break;
            case PurchaseKind.purchase_72h_unlimitedlives_playstore:
                Wealth.GiveEnchant(WealthType.UNLIMITED_LIVES, new TimeSpan(72, 0, 0));
                Wealth.SaveCurrentState();
                PurchaseEventStat.PurchaseStat(type.ToString(), receipt, The.paymentService.GetItemPriceLocalized(type), campaignIndex != null ? campaignIndex.GetTotalIndex() : 0, 0, amountAdded, 0, isoCurrencySymbol, priceInLocalCurrency);
                break;
            default:
                // Any other kind may also grant no ads according to GlobalSetup, independently of
                // the ruby reward that follows.
                if (GlobalSetup.GiveNoAds(type))
                {
                    Prefs.SetInt(PrefsKind.noads, 1);
                    Prefs.Save();
                    Wealth.GiveEnchant(WealthType.NO_ADS);
                    Debug.Log("Give No_ADS account");
                }

                // When SpecialSaleManager handles the rewards itself, no rubies are added and no
                // statistic is sent here.
                if (!SpecialSaleManager.OnPurchaseGiveRewards(type))
                {
                    // default reward

                    amountAdded = ApplyRubyMultiplier(amountAdded);
                    
                    // The multiplied amount is the one that gets added and reported.
                    Wealth.Add(WealthType.RUBIES, amountAdded, TransactionType.PurchaseRubies);
                    Wealth.SaveCurrentState();

                    // The previous balance is recovered by subtracting the added amount: a balance
                    // of 200 after adding 100 reports 100 before and 100 added.
                    PurchaseEventStat.PurchaseStat(type.ToString(), receipt, The.paymentService.GetItemPriceLocalized(type), campaignIndex != null ? campaignIndex.GetTotalIndex() : 0, Wealth.Get(WealthType.RUBIES) - amountAdded, amountAdded, Wealth.Get(WealthType.RUBIES), isoCurrencySymbol, priceInLocalCurrency);
                }

                break;
        }
        // This runs for every product kind, after its rewards.
        SpecialSaleManager.OnPurchaseMade(type);
    }

    /// <summary>
    /// Returns the amount unchanged unless the progress, its artifacts and the RubyMultiplier
    /// artifact all exist. Otherwise it multiplies by the artifact level, so level 3 turns 50
    /// rubies into 150.
    /// </summary>
    public static int ApplyRubyMultiplier(int amount)
    {
        if (The.progress == null)
        {
            Debug.Log("No progress!!!");
            return amount;
        }
       
        if (The.progress.Artifacts == null)
        {
            Debug.Log("No artifacts in progress!!!");
            return amount;
        }

        if (!ProgressLogic.HasArtifact(ArtifactKind.RubyMultiplier))
        {
            return amount;
        }

        var artefact = ProgressLogic.GetArtifact(ArtifactKind.RubyMultiplier);
        if (artefact == null)
        {
            Debug.Log("Artifact is null !");
            return amount;
        }

        return artefact.Level * amount;
    }

    public static float GetItemPriceFloat(PurchaseKind type)
    {
        // Returns the configured price for the current partner, or 0 with a warning when the kind
        // has no entry.
        if (The.partnerSetup.currentPartnerConfig.prices.ContainsKey(type))
            return The.partnerSetup.currentPartnerConfig.prices[type].price;
        Debug.LogWarning("No price for: " + type + " Partner:" + The.partnerSetup.partner);
        return 0;
    }

    public static float GetItemPriceReal(PurchaseKind type)
    {
        // Without a service, the real price defaults to 1 rather than 0.
        if (!PaymentServiceExists())
        {
            Debug.Log("Payment Service is null => while getting item price " + type);
            return 1f;
        }
        return The.paymentService.GetItemPriceReal(type);
    }


    /// <summary>
    /// Mirrors the redirection in Purchase. When this kind is the target of an active custom price
    /// or of the active special offer, the origin product's value is returned instead. Custom
    /// prices are checked before the special offer, and the first active match is used. The kind
    /// itself must still have a config entry, even when the origin's value is what gets returned.
    /// </summary>
    public static int GetItemValue(PurchaseKind type)
    {
        if (!The.partnerSetup.currentPartnerConfig.prices.ContainsKey(type))
        {
            Debug.LogWarning("Unable to find currentParter config price for " + type + " while getting Item Value");
            return 0;
        }

        foreach (var price in Integration.customPrices)
        {
            if (price.targetProductId != type) continue;
            if (!price.Active()) continue;

            Debug.Log("Item value custom price: " + type + " -> "+ price.originProductId);
            return The.partnerSetup.currentPartnerConfig.prices[price.originProductId].GetValue();
        }

        var specialOffer = SpecialSaleManager.ActiveOffer();
        if (specialOffer != null && specialOffer.targetProductId == type)
        {
            Debug.Log("Item value special offer price: " + type + " -> "+ specialOffer.originProductId);
            return The.partnerSetup.currentPartnerConfig.prices[specialOffer.originProductId].GetValue();
        }

        return The.partnerSetup.currentPartnerConfig.prices[type].GetValue();
    }

    public static void Purchase(PurchaseKind type)
    {
        // Fake purchases skip the store and grant immediately, passing the current rubies plus the
        // item value as the balance, with no receipt.
        if (GlobalSetup.fakePurchases)
        {
            PurchaseMade(type, Wealth.Get(WealthType.RUBIES) + GetItemValue(type), GetItemValue(type));
            return;
        }
        // An active custom price whose origin is the requested kind replaces it with its target
        // product. The first match wins, and the special offer is then not checked.
        foreach (var price in Integration.customPrices)
        {
            if (price.originProductId != type) continue;
            if (!price.Active()) continue;

            Debug.Log("Purchase custom price: " + type + " -> "+ price.targetProductId);
            The.paymentService.Purchase(price.targetProductId);
            return;
        }

        var specialOffer = SpecialSaleManager.ActiveOffer();
        // The special offer applies only when no custom price matched.
        if (specialOffer != null && specialOffer.originProductId == type)
        {
            Debug.Log("Purchase special offer: " + type + " -> "+ specialOffer.targetProductId);
            The.paymentService.Purchase(specialOffer.targetProductId);
            return;
        }

        The.paymentService.Purchase(type);
    }


    public static string GetItemPrice(PurchaseKind type)
    {
        if (!PaymentServiceExists())
        {
            Debug.Log("Payment Service is null => while getting item price " + type);
            return string.Empty;
        }
        return The.paymentService.GetItemPrice(type);
    }

    public static string GetItemPriceLocalized(PurchaseKind type)
    {
        if (!PaymentServiceExists())
        {
            Debug.Log("Payment Service is null => while getting item price " + type);
            return string.Empty;
        }
        var localized = The.paymentService.GetItemPriceLocalized(type);
        // An empty localized price falls back to the configured price formatted with "N", for
        // example "4.99" or "1,234.50" under an English culture.
        if (string.IsNullOrEmpty(localized))
        {
            localized = GetItemPriceFloat(type).ToString("N");
        }
        return localized;
    }

    /// <summary>
    /// The discount, base ruby and bonus ruby lookups each return 0 with a warning when the kind
    /// has no config entry.
    /// </summary>
    public static int GetItemDiscount(PurchaseKind type)
    {
        if (The.partnerSetup.currentPartnerConfig.prices.ContainsKey(type))
            return The.partnerSetup.currentPartnerConfig.prices[type].discount;

        Debug.LogWarning("Unable to find currentParter config price for " + type + " while getting discount Value");
        return 0;
    }

    public static int GetItemBaseValue(PurchaseKind type)
    {
        if (The.partnerSetup.currentPartnerConfig.prices.ContainsKey(type))
            return The.partnerSetup.currentPartnerConfig.prices[type].baseRubies;

        Debug.LogWarning("Unable to find currentParter config price for " + type + " while getting Base Ruby Value");
        return 0;
    }


    public static int GetItemBonusValue(PurchaseKind type)
    {
        if (The.partnerSetup.currentPartnerConfig.prices.ContainsKey(type))
            return The.partnerSetup.currentPartnerConfig.prices[type].bonusRubies;

        Debug.LogWarning("Unable to find currentParter config price for " + type + " while getting Bonus Ruby Value");
        return 0;
    }

    /// <summary>
    /// Returns currency icon of the current partner config
    /// </summary>
    public static string GetPartnerCurrencyIcon()
    {
        return The.partnerSetup.currentPartnerConfig.partnerCurrencyIcon;
    }

    public static bool PaymentServiceExists()
    {
        // A plain null comparison, which the service-backed getters use to decide whether to call
        // the service.
        return The.paymentService != null;
    }

    public static string GetClientSystemUid()
    {
        // The client id and the currency symbol both come back as an empty string when there is no
        // service.
        if (!PaymentServiceExists())
        {
            Debug.Log("Payment Service is null => while getting ClientSystemUid");
            return string.Empty;
        }
        return The.paymentService.GetClientId();
    }
    
    public static string GetCurrencySymbol()
    {
        if (!PaymentServiceExists())
        {
            Debug.Log("Payment Service is null => while getting GetCurrencySymbol");
            return string.Empty;
        }

        return The.paymentService.GetCurrencySymbol();
    }
}

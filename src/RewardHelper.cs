/*
 * Applies rewards to the player's progress and wallet, and builds the texts, icon names and popups
 * that present them. The Process overloads unpack their source into a reward type, amount, spell
 * kind, artifact kind and hours, and pass these to the five-argument Process. The exception is
 * friend-event rewards other than unlimited lives, which go to the mailbox instead. The
 * five-argument Process uses a switch to choose the store to update, how to save and which
 * resource listeners to refresh. The formatting helpers describe a BonusResponse or reward type
 * for display, and ShowPopup picks a popup first by bonus type and then by reward type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RewardHelper
{
    public static void Process(BonusResponse bonus)
    {
        // The getters return None or 0 for fields that do not apply to the reward type, so only
        // the relevant argument matters later on.
        Process(bonus.rewardType, bonus.amount, bonus.GetSpellKind(), bonus.GetArtifactKind(), bonus.GetHours());
    }

    public static void Process(FriendEventConfig friendEventConfig)
    {
        // Only unlimited lives are granted at once. Every other friend-event reward type is
        // delivered as a mailbox message holding a single BonusItem with an empty item name.
        if (friendEventConfig.eventRewardType != RewardType.UNLIMITED_LIVES)
        {

            BonusItem bonus = new BonusItem
            {
                item = string.Empty,
                amount = friendEventConfig.rewardAmount,
                type = friendEventConfig.eventRewardType.ToString()
            };

            List<BonusItem> bonusItems = new List<BonusItem> { bonus };

            MailboxItem item = new MailboxItem(string.Empty, GiftType.MESSAGE, Auth.GetClientUid(), Utils.UnixTimeMillis()*2, (long)(Utils.GetUnixTime()*1000), bonusItems);
            The.progress.mailbox.Add(item);
        } 
        else
        {
            Process(friendEventConfig.eventRewardType, friendEventConfig.rewardAmount, friendEventConfig.spellKind, friendEventConfig.artifactKind, friendEventConfig.hours);
        }
    }

    public static void Process(RewardType rewardType, int amount, SpellKind boosterType, ArtifactKind artifactKind, int hours)
    {
        // Saving differs per case: gold calls Saves.SaveProgressToServer, stars call
        // Saves.SaveProgress, and unlimited lives call Wealth.SaveCurrentState. The other cases
        // make no save call here, and reward types without a case do nothing.
        switch (rewardType)
        {
            case RewardType.GOLD:
                The.progress.AddGold(amount);
                Debug.Log("RA001: add gold");
                Saves.SaveProgressToServer();
                break;
            case RewardType.STARS:
                The.progress.bonusStars += amount;
                Saves.SaveProgress();
                GuiBase.UpdateResourceListeners(ResourceType.Star);
                break;
            case RewardType.ITEM:
                ProgressLogic.AddArtifact(artifactKind);
                GuiBase.UpdateResourceListeners(ResourceType.Artifact);
                break;
            case RewardType.UNLIMITED_LIVES:
                // hours, not amount, sets the length of the enchant. Callers fill it from
                // GetHours, which returns amount only for this reward type.
                Wealth.GiveEnchant(WealthType.UNLIMITED_LIVES, TimeSpan.FromHours(hours));
                Wealth.SaveCurrentState();
                GuiBase.UpdateResourceListeners(ResourceType.Life);
                GuiBase.UpdateResourceListeners(ResourceType.PremiumAccount);
                break;
            case RewardType.RUBIES:
                Wealth.Add(WealthType.RUBIES, amount, TransactionType.BonusIncome);
                GuiBase.UpdateResourceListeners(ResourceType.Ruby);
                break;
            case RewardType.LIFE:
                Wealth.Add(WealthType.LIVES, amount, TransactionType.BonusIncome);
                GuiBase.UpdateResourceListeners(ResourceType.Life);
                GuiBase.UpdateResourceListeners(ResourceType.PremiumAccount);
                break;
            case RewardType.BOOSTER:
                GlobalLogic.AddBoosterCount(boosterType, amount, true);
                break;
        }
    }

    public static string GetRewardName(BonusResponse bonus, bool icons = false)
    {
        switch (bonus.rewardType)
        {
            case RewardType.RUBIES:
            case RewardType.GOLD:
            case RewardType.LIFE:
            case RewardType.STARS:
                // icons affects only these four types. For example, 50 rubies give "50 [ruby]"
                // with icons, and "50 " plus the localized RUBIES text without. UNLIMITED_LIVES
                // falls through to an empty string.
                return icons ? bonus.amount + " " + GetFontIcon(bonus.rewardType) + string.Empty : bonus.amount + " " + Localization.Get(bonus.rewardType.ToString());
            case RewardType.ITEM:
                if (bonus.amount > 1)
                {
                    return bonus.amount + " " + Localization.Get(bonus.GetArtifactKind().ToString());
                }
                return Localization.Get(bonus.GetArtifactKind().ToString());
            case RewardType.BOOSTER:
                if (bonus.amount > 1)
                {
                    // GetUnits receives the count so it can choose the word form. Amount 3 gives
                    // "3 " plus GetUnits(3, kind), while a single booster shows no number.
                    return bonus.amount + " " + LanguageUtils.GetUnits(bonus.amount, bonus.GetSpellKind().ToString());
                }
                return LanguageUtils.GetUnits(1, bonus.GetSpellKind().ToString());
        }
        return string.Empty;
    }

    public static string GetRewardAmount(BonusResponse bonus, bool icons = false)
    {
        return GetRewardAmount(bonus.rewardType, bonus.amount);
    }

    public static string GetRewardAmount(RewardType rewardType, int amount)
    {
        switch (rewardType)
        {
            case RewardType.RUBIES:
            case RewardType.GOLD:
            case RewardType.LIFE:
            case RewardType.STARS:
                return amount.ToString();
            case RewardType.ITEM:
            case RewardType.UNLIMITED_LIVES:
            case RewardType.BOOSTER:
                // For these three types, amount 1 yields an empty string and amount 2 yields "2".
                if(amount > 1)
                    return amount.ToString();            
                return string.Empty;
        }
        return string.Empty;
    }

    /// <summary>
    /// Returns the bracketed icon tag for a reward type. ITEM and BOOSTER have no tag and get an
    /// empty string.
    /// </summary>
    internal static string GetFontIcon(RewardType rewardType)
    {
        switch (rewardType)
        {
            case RewardType.RUBIES:
                return "[ruby]";
            case RewardType.GOLD:
                return "[gold]";
            case RewardType.LIFE:
                return "[life]";
            case RewardType.STARS:
                return "[star]";
            case RewardType.UNLIMITED_LIVES:
                return "[unlimited]";
        }
        return string.Empty;
    }

    public static string GetRewardSpriteName(BonusResponse bonus)
    {
        return IconsHelper.Convert(bonus.rewardType, bonus.GetSpellKind(), bonus.GetArtifactKind());
    }

    public static string GetRewardSpriteName(Reward reward)
    {
        return IconsHelper.Convert(reward.rewardType, reward.GetSpellKind(), reward.GetArtifactKind());
    }

    public static void ShowPopup(BonusResponse bonusResponse, System.Action onClose)
    {
        // onClose is passed only to the popup that is shown. For a bonus type or reward type with
        // no case here, nothing is shown and onClose is not called.
        switch (bonusResponse.bonusType)
        {
            case BonusType.PER_DAY_CHAINED:
                DailyBonusPopup.ShowPopup(bonusResponse, onClose);
                return;
            case BonusType.ONE_TIME:
            case BonusType.PER_DAY:
            case BonusType.REFERRAL:
            case BonusType.VIP:
                switch (bonusResponse.rewardType)
                {
                    case RewardType.UNLIMITED_LIVES:
                    case RewardType.BOOSTER:
                        SmallItemPopup.ShowPopup(GetRewardSpriteName(bonusResponse), GetRewardName(bonusResponse), onClose);
                        break;
                    case RewardType.RUBIES:
                        BonusPopupRuby.ShowPopup(bonusResponse, onClose);
                        break;
                    case RewardType.STARS:
                        BonusPopupStars.ShowPopup(bonusResponse, onClose);
                        break;
                    case RewardType.GOLD:
                        BonusPopupGold.ShowPopup(bonusResponse, onClose);
                        break;
                    case RewardType.LIFE:
                        BonusPopupLife.ShowPopup(bonusResponse, onClose);
                        break;
                    case RewardType.ITEM:
                        BonusPopupArtifact.ShowPopup(bonusResponse, onClose);
                        break;
                }
                return;
            default:
                return;
        }
    }

    public static void Process(Reward reward, int count)
    {
        // amount is multiplied by count, so 20 rubies with a count of 3 grant 60. Hours are not
        // multiplied.
        Process(reward.rewardType, reward.amount * count, reward.GetSpellKind(), reward.GetArtifactKind(), reward.GetHours());
    }
}

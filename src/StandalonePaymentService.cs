/*
 * An abstract payment service that handles gifts, wealth sync and life timers itself. ProcessGift
 * routes each gift type to the mailbox, to scheduled tasks or to a level key. AcceptServerIncome
 * loops forever and calls AcceptServerWealthChanges when authorized; that method fetches balances
 * and applies them only when no local transactions await reporting. The partner config's
 * localWealth flag splits the work: when it is false, server rubies and lives overwrite local
 * ones, and when it is true, OnWealthChanged runs the life regeneration timer locally.
 * NotifyWhenLivesFull schedules a single reminder from that timer, and Init tops up lives after
 * base initialization.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class StandalonePaymentService : AbstractPaymentService
{
    protected StandalonePaymentService()
    {
    }

    public override void IncomeTimerEnded(WealthType wealthType)
    {
    }

    public override void ProcessGift(GiftResponse giftResponse)
    {
        // Gift types not listed below are ignored.
        switch (giftResponse.type)
        {
            case GiftType.LIFE:
                // The mail indicator is refreshed only when the mailbox accepts the gift.
                if (The.progress.mailbox.Add(giftResponse))
                    GuiBase.UpdateResourceListeners(ResourceType.Mail, "Life has been put into mail box");
                break;
            case GiftType.UNLOCK_ACCEPTED:

                // The key goes to the furthest unlocked level, and only when that level's
                // requirements are keys. Otherwise the method returns without adding a friend key.
                var campaignIndex = ProgressLogic.GetMaxUnlockedLevelAndCampaign();
                var levelConfig = ProgressLogic.GetLevelConfig(campaignIndex);
                LevelRequirements requirements = levelConfig.GetRequirements();
                if (requirements == null)
                    return;
                if (!requirements.IsKeys())
                    return;

                ProgressLogic.AddKey(campaignIndex.campaign, campaignIndex.levelIndex);
                Friends.AddFriendKey(giftResponse.uid);
                break;
            case GiftType.MESSAGE:
                // A message goes to the mailbox only when no scheduled task consumes its data.
                if(!ScheduledTasks.TryProcessTasks(giftResponse.data))
                    if (The.progress.mailbox.Add(giftResponse))
                        GuiBase.UpdateResourceListeners(ResourceType.Mail, giftResponse.type + " has been put into mail box");
                break;
            case GiftType.GIFT:
            case GiftType.UNLOCK:
                if (The.progress.mailbox.Add(giftResponse))
                    GuiBase.UpdateResourceListeners(ResourceType.Mail, giftResponse.type + " has been put into mail box");
                break;
        }
    }

    protected IEnumerator AcceptServerIncome()
    {
        while (true)
        {
            // Each cycle waits 1 second, syncs if authorized, then waits 20, so a sync happens
            // about every 21 seconds.
            yield return new WaitForSeconds(1);
            if (global::Auth.IsAuthorized())
            {
                AcceptServerWealthChanges();
            }

            yield return new WaitForSeconds(20);
        }
    }

    protected void AcceptServerWealthChanges()
    {
        AbstractRequest request = GetWealthRequest.CreateWealthRequest();
        Server.SendPostRequest(request, delegate (WWWRequest wwwrequest)
        {
            // The whole response is discarded while local transactions are unreported, so server
            // balances do not replace changes the server has not yet seen.
            if (Wealth.GetUnreportedTransactionsCount() == 0)
            {
                try
                {
                    List<W> decodeResponseArray = WWWRequestEncoder.DecodeResponseArray(wwwrequest, W.DeserializeJson);
                    if (decodeResponseArray == null)
                        return;
                    foreach (W w in decodeResponseArray)
                    {
                        // Enum.Parse throws on an unknown type name; the catch below logs it, and
                        // the remaining entries are skipped.
                        WealthType type = (WealthType)Enum.Parse(typeof(WealthType), w.type);
                        switch (type)
                        {
                            case WealthType.RUBIES:
                            case WealthType.LIVES:
                                // With localWealth off, the server sets rubies and lives, and for
                                // lives it also sets the countdown to the next one.
                                if (!The.partnerSetup.currentPartnerConfig.localWealth)
                                {
                                    Wealth.Set(type, w.balance);
                                    if (type == WealthType.LIVES)
                                    {
                                        Wealth.SetSecondsTilNextIncome(type, w.secondsTillNext);

                                    }
                                }
                                break;
                            case WealthType.BONUS_RUBIES:
                                // A positive bonus balance is reported as consumed in full and
                                // then added to rubies in the completion callback. A balance of 30
                                // reports -30 bonus rubies and then adds 30 rubies.
                                if (w.balance > 0)
                                {
                                    int value = w.balance;

                                    Wealth.ReportConsume(type, -value, 0, TransactionType.BonusIncome, delegate
                                    {
                                        Debug.Log("Adding " + value + " rubies from server");
                                        Wealth.Add(WealthType.RUBIES, value, TransactionType.BonusIncome);
                                        Wealth.SaveCurrentState();
                                    }, true);
                                }
                                break;

                            case WealthType.PREMIUM_ACCOUNT:
                                if (type == WealthType.PREMIUM_ACCOUNT && w.balance > 0)
                                {
                                    Wealth.playerWealth.GiveEnchant(WealthType.PREMIUM_ACCOUNT);
                                }
                                break;
                            case WealthType.NO_ADS:
                                if (type == WealthType.NO_ADS && w.balance > 0)
                                {
                                    Wealth.GiveEnchant(WealthType.NO_ADS);
                                }
                                break;
                        }
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError("Error while sync wealth: " + e);
                }
            }   
        });
    }

    public override void OnWealthChanged(WealthType type, int newValue, int delta, TransactionType txType,
        DateTime updateTime)
    {
        // This runs only with localWealth on, the opposite case to the server sync, and acts only
        // on lives.
        if (!The.partnerSetup.currentPartnerConfig.localWealth)
            return;
        if (type == WealthType.LIVES)
        {
            // When lives are full, no pending income is kept.
            if (newValue == Wealth.GetMaxLives())
            {
                Wealth.RemoveNextIncome(WealthType.LIVES);
            }
            else
            {
                // The pre-change count decides whether the timer starts. With a maximum of 5,
                // spending from 5 to 4 gives an old value of 5, so the next heart is due
                // LifeIncomeDelay seconds after updateTime, counted from now. Spending from 4 to 3
                // leaves the running timer alone.
                int oldValue = newValue - delta;
                if (txType == TransactionType.SpendLife && oldValue >= Wealth.GetMaxLives())
                {
                    DateTime regenerateTime = updateTime.AddSeconds(The.rubySetup.LifeIncomeDelay);
                    var tillNextHeart = regenerateTime - DateTime.UtcNow;
                    Wealth.SetSecondsTilNextIncome(WealthType.LIVES, (float)tillNextHeart.TotalSeconds
                        );
                    Debug.Log("Current lives: " + newValue + " next: " + Wealth.GetSecondsTillNextWealthUpdate(WealthType.LIVES));
                    Wealth.LastHeartIncrease = updateTime;
                }

                if (txType == TransactionType.LifeIncomeByTimer)
                    Wealth.LastHeartIncrease = updateTime;
            }
            // This is called for every lives change, spends included.
            Wealth.OnLiveGained();
        }
    }

    public override void NotifyWhenLivesFull(bool onlyWhenEmpty)
    {
        if (!Wealth.IsLivesFull(false))
        {
            int lives = Wealth.GetLives(false);
            // With onlyWhenEmpty set, the reminder is scheduled only at zero lives.
            if (lives == 0 || !onlyWhenEmpty)
            {
                // The time until lives are full is the current countdown plus one full delay for
                // each further missing life. With a maximum of 5, 2 lives, 600 s left and an 1800
                // s delay, that gives 600 + 2 × 1800 = 4200 s.
                float secondsTillNextWealthUpdate =
                    Wealth.GetSecondsTillNextWealthUpdate(WealthType.LIVES)
                    + ((Wealth.GetMaxLives() - 1 - lives) * The.rubySetup.LifeIncomeDelay);
                // Clearing all local notifications first leaves this reminder as the only one
                // pending.
                Notifications.RemoveAllLocalNotifications();

                Notifications.ScheduleLocalNotification(
                    DateTime.UtcNow.AddSeconds(secondsTillNextWealthUpdate),
                    Localization.Get("LivesFull"),
                    Localization.Get("BackToGame"));
            }
        }
    }

    public override void Init(string userid)
    {
        base.Init(userid);
        // Lives are checked only after the base initialization has run.
        Wealth.CheckAndGiveLives();
    }

    public override void OnAuthorized()
    {
    }

}

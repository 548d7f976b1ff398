/*
 * Decides whether the chained daily bonus and one-time bonuses can be granted, grants them, and
 * keeps a usage record for each bonus in a BonusHistoryHolder saved to Prefs. The grant methods
 * reload the holder from Prefs. IsBonusAvailable and UpdateBonusData can both write it back, so an
 * availability check has side effects. Chained progress is measured in whole days elapsed since
 * Utils.UnixStartTime, and a gap of zero, one or more days decides whether the streak stays,
 * advances or resets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

static class Bonuses
{
    public static void SetHistoryInPrefs(BonusHistoryHolder historyHolder)
    {
        Prefs.SetString(PrefsKind.bonusHistory, historyHolder.Serialize());
        Prefs.Save();
    }

    public static BonusHistoryHolder GetBonusHistory()         
    {
        // Falls back to an empty holder when deserialization yields null, so callers always get an
        // object.
        return BonusHistoryHolder.Deserialize(Prefs.GetString(PrefsKind.bonusHistory, string.Empty)) ?? new BonusHistoryHolder();
    }

    public static List<BonusResponse> ProcessAndGetPremiumBonuses()
    {
        Bonus bonus = The.bonusSetup.GetBonus(BonusKind.VipBonusRubies);
        BonusResponse bonusResponse = BonusResponse.GetAsBonusResponse(bonus);
        List<BonusResponse> bonusResponces = new List<BonusResponse>() { bonusResponse };
        // The response is built before Process runs. Process receives a holder freshly loaded from
        // Prefs, and that holder is not stored back here.
        bonus.Process(GetBonusHistory());
        return bonusResponces;
    }

    public static void GrantChainedBonusIfAvailable()
    {
        BonusHistoryHolder bonusHistory = GetBonusHistory();
        if (!IsBonusAvailable(BonusKind.ChainedBonus, bonusHistory))
        {
        	return;
        }
        Bonus bonus = The.bonusSetup.GetBonus(BonusKind.ChainedBonus);
        // Process sees the history as IsBonusAvailable left it, before this grant is recorded.
        // Example: for a gap of more than one day, IsBonusAvailable has already reset chainedUse
        // to 0 and stamped today. The update below then sees a same-day gap and raises chainedUse
        // to 1.
        bonus.Process(bonusHistory);
        UpdateBonusData(bonus, bonusHistory);
        Notifications.RemoveAllLocalNotifications();
        // All pending local notifications are cleared, and one reminder is scheduled 24 hours from
        // now.
        Notifications.ScheduleLocalNotification(DateTime.UtcNow.AddDays(1), Localization.Get("DailyBonusBody"), Localization.Get("DailyBonusTitle"));
    }

    public static BonusResponse GetChainedBonusInformation(int day)
    {
        ChainedBonus bonus = The.bonusSetup.GetBonus(BonusKind.ChainedBonus) as ChainedBonus;
        return BonusResponse.GetAsBonusResponse(bonus, day);
    }

    public static void GrantRegistrationBonusIfAvailable()
    {
        BonusHistoryHolder bonusHistory = GetBonusHistory();
        // Checks the record stored under the literal id "registrationBonus". A record whose
        // lastUsed is still DateTime.MinValue does not block the grant.
        BonusHistory history = bonusHistory.GetHistory("registrationBonus");
        if (history != null && history.lastUsed != DateTime.MinValue)
        {
            return;
        }

        Debug.Log("Granting registration bonus");

        Bonus bonus = The.bonusSetup.GetBonus(BonusKind.RegistrationBonus);
        bonus.Process(bonusHistory);
        UpdateBonusData(bonus, bonusHistory);
    }

    public static bool IsBonusAvailable(BonusKind bonusKind, BonusHistoryHolder historyHolder)
    {
        Bonus bonus = The.bonusSetup.GetBonus(bonusKind);
        if (bonus == null)
        {
            return false;
        }
        BonusHistory history = historyHolder.GetHistory(bonus.bonusId);
        switch (bonus.bonusType)
        {
            case BonusType.PER_DAY_CHAINED:
                if (history == null)
                {
                    UpdateBonusData(bonus, historyHolder);
                    return true;
                }
                // Both values are whole days since Utils.UnixStartTime, truncated. A use at 23:59
                // and a check two minutes later, across a day boundary, therefore differ by one.
                int daysFromUsed = (int)((history.lastUsed - Utils.UnixStartTime).TotalMilliseconds / TimeSpan.FromDays(1).TotalMilliseconds);
                int daysFromNow = (int)((DateTime.UtcNow - Utils.UnixStartTime).TotalMilliseconds / TimeSpan.FromDays(1).TotalMilliseconds);
                if (daysFromUsed == daysFromNow)
                {
                    return false;
                }
                Debug.Log("used:" + daysFromUsed + " now:" + daysFromNow); 
                // A missed day breaks the streak: UpdateBonusData resets chainedUse to 0 and
                // stamps today, and only then is the bonus reported as available.
                if (daysFromNow - daysFromUsed > 1)
                {
                	UpdateBonusData(bonus, historyHolder);
                    return true;
                }
                // A gap of exactly one day is also available. This check only decides whether the
                // history is adjusted first.
                if (history.chainedUse > ((ChainedBonus)bonus).days)
                {
                    history.chainedUse = 0;
                    return true;
                }
                return true;
            case BonusType.ONE_TIME:
                // A missing record is created with oneTimeAllowed set to false and saved. A
                // one-time bonus is therefore available only once some stored record has
                // oneTimeAllowed set to true.
                if (history == null)
                {
                    history = new BonusHistory
                    {
                        oneTimeAllowed = false
                    };
                    historyHolder.AddHistory(bonus.bonusId, history);
                    SetHistoryInPrefs(historyHolder);
                }
                return history.oneTimeAllowed;
            default:
                return false;
        }
    }

    /// <summary>
    /// Records one use of the bonus, then stores the record under bonus.bonusId and saves the
    /// holder to Prefs. Every branch reaches that step, including the ones that break early,
    /// because break only leaves the switch.
    /// </summary>
    private static void UpdateBonusData(Bonus bonus, BonusHistoryHolder historyHolder)
    {
        BonusHistory history = historyHolder.GetHistory(bonus.bonusId);
        switch (bonus.bonusType)
        {
            case BonusType.PER_DAY_CHAINED:
                if (history == null)
                {
                    history = new BonusHistory(DateTime.UtcNow, 0);
                }
                else
                {
                    int daysFromUsed = (int)((history.lastUsed - Utils.UnixStartTime).TotalMilliseconds / TimeSpan.FromDays(1).TotalMilliseconds);
                    int daysFromNow = (int)((DateTime.UtcNow - Utils.UnixStartTime).TotalMilliseconds / TimeSpan.FromDays(1).TotalMilliseconds);
                    Debug.Log("Days:" + (daysFromNow -  daysFromUsed)); 
                    // On a consecutive day the streak advances and wraps after the last day. With
                    // days = 7, a chainedUse of 3 becomes 4, and a chainedUse of 7 becomes 1.
                    if (daysFromNow - daysFromUsed == 1)
                    {
                        history.lastUsed = DateTime.UtcNow;
                        if (history.chainedUse == ((ChainedBonus)bonus).days)
                        {
                            history.chainedUse = 1;
                        }
                        else
                        {
                            history.chainedUse++;
                        }
                    }
                    else if (daysFromNow - daysFromUsed > 1)
                    {
                        history.lastUsed = DateTime.UtcNow;
                        history.chainedUse = 0;
                    }
                    else if (daysFromNow == daysFromUsed)
                    {
                        // On the same day the count rises, but lastUsed keeps its earlier stamp.
                        history.chainedUse++;
                    }
                    else if (history.chainedUse == ((ChainedBonus)bonus).days)
                    {
                        // This is reached only when the day count has gone backwards, meaning
                        // lastUsed is later than now. At the last day the streak is marked -1, and
                        // a later backwards check below replaces a -1 record with a fresh one.
                        history.chainedUse = -1;
                        break;
                    }
                    else
                    {
                        if (history.chainedUse == -1)
                        {
                            history = new BonusHistory(DateTime.UtcNow, 1);
                        }
                        break;
                    }
                }
                break;
            case BonusType.ONE_TIME:
                // The one-time bonus is marked as used: its record is replaced by one that no
                // longer allows it and is stamped now.
                history = new BonusHistory(DateTime.UtcNow, 1);
                history.oneTimeAllowed = false;
                history.lastUsed = DateTime.UtcNow;
                break;
            default:
                break;
        }
        historyHolder.AddHistory(bonus.bonusId, history);
        SetHistoryInPrefs(historyHolder);
    }

}

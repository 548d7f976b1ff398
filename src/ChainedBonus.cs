/*
 * Per-day chained bonus. It keeps one reward per day, picks the day from the stored chain counter,
 * queues that day's bonus response, shows the popup and grants the reward.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChainedBonus : Bonus
{
    /// <summary>
    /// Indexed by day from 0. It must hold at least days entries for every day Process can pick.
    /// </summary>
    public List<Reward> rewards;
    public int days;

    public ChainedBonus(string bonusId, List<Reward> rewards, int days)
    {
        bonusType = BonusType.PER_DAY_CHAINED;
        this.bonusId = bonusId;
        this.rewards = rewards;
        this.days = days;
    }

    public override Reward GetReward()
    {
        // A chained bonus has no reward without a day, so this returns null.
        return null;
    }

    public override Reward GetReward(int day)
    {
        return rewards[day];
    }

    public override void Process(BonusHistoryHolder historyHolder)
    {
        // The day is the stored chainedUse only while it lies between 1 and days - 1. For days =
        // 5: chainedUse 3 gives day 3, while no history, 0, or 5 and above give day 0.
        int day = 0;
        BonusHistory history = historyHolder.GetHistory(bonusId);
        if (history != null && history.chainedUse > 0 && history.chainedUse < days)
        {
            day = history.chainedUse;
        }
        // The day's reward is queued in Auth.loginData.bonuses, which must exist, shown and granted.
        Auth.loginData.bonuses.Add(BonusResponse.GetAsBonusResponse(this, day));
        Integration.ShowGiftsAndBonusesPopup();
        GetReward(day).Process();
    }
}

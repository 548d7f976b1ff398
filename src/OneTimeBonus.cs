/*
 * One-time bonus with a fixed reward. Processing ignores the history holder: it queues its
 * response into Auth.loginData.bonuses, shows the popup and grants the reward.
 */
using System;
using UnityEngine;

public class OneTimeBonus : Bonus
{
    public Reward reward;

    public OneTimeBonus(string bonusId, Reward reward)
    {
        bonusType = BonusType.ONE_TIME;
        this.bonusId = bonusId;
        this.reward = reward;
    }

    public override Reward GetReward()
    {
        return reward;
    }

    public override Reward GetReward(int day)
    {
        // A one-time bonus has no per-day rewards, so asking for a day throws.
        throw new NotImplementedException();
    }

    public override void Process (BonusHistoryHolder historyHolder)
    {
        // Requires Auth.loginData and its bonuses list to be set.
        Auth.loginData.bonuses.Add(BonusResponse.GetAsBonusResponse(this));
        Integration.ShowGiftsAndBonusesPopup();
        reward.Process();
    }
}

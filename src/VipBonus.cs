using UnityEngine;

/// <summary>
/// VIP bonus with one fixed reward. Processing grants it directly, with no history check, queued
/// response or popup.
/// </summary>
public class VipBonus : Bonus
{
    public Reward reward;

    public VipBonus(string bonusId, Reward reward)
    {
        bonusType = BonusType.VIP;
        this.bonusId = bonusId;
        this.reward = reward;
    }

    public override Reward GetReward()
    {
        return reward;
    }

    public override Reward GetReward(int day)
    {
        // A VIP bonus has no per-day rewards, so this returns null.
        return null;
    }

    public override void Process(BonusHistoryHolder historyHolder)
    {
        reward.Process();
    }
}

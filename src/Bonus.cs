/*
 * Base for bonuses: an id, a type, reward lookup, and processing against stored usage histories.
 */
using UnityEngine;

public abstract class Bonus
{
    public string bonusId;

    public BonusType bonusType;

    public abstract Reward GetReward();

    public abstract Reward GetReward(int day);

    public abstract void Process(BonusHistoryHolder historyHolder);
}

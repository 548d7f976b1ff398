using System.Collections.Generic;

/// <summary>
/// The game's bonuses: a seven-day chained daily bonus, a registration bonus, the VIP rubies and
/// the rubies hidden on the map.
/// </summary>
public class BonusSetup : BonusSetupAbstract
{
	public const int HiddenBonusRubies = 1;

	private readonly Dictionary<BonusKind, Bonus> bonuses = new Dictionary<BonusKind, Bonus>
	{
		{ BonusKind.ChainedBonus, new ChainedBonus("dailyBonus", new List<Reward>
			{
				new Reward(RewardType.RUBIES, 1),
				new Reward(RewardType.RUBIES, 2),
				new Reward(RewardType.RUBIES, 3),
				new Reward(RewardType.RUBIES, 4),
				new Reward(RewardType.RUBIES, 5),
				new Reward(RewardType.RUBIES, 6),
				new Reward(RewardType.RUBIES, 10)
			}, 7) },
		{ BonusKind.RegistrationBonus, new OneTimeBonus("registrationBonus", new Reward(RewardType.RUBIES, 10)) },
		{ BonusKind.VipBonusRubies, new VipBonus("vipBonusRubies", new Reward(RewardType.RUBIES, 5)) }
	};

	private readonly Dictionary<string, Bonus> hiddenBonuses = new Dictionary<string, Bonus>();

	public override Bonus GetBonus(BonusKind bonusKind)
	{
		Bonus bonus;
		bonuses.TryGetValue(bonusKind, out bonus);
		return bonus;
	}

	/// <summary>
	/// Every map item id names its own one-time bonus; an empty id has none.
	/// </summary>
	public override Bonus GetHiddenBonus(string bonusId)
	{
		if (string.IsNullOrEmpty(bonusId))
		{
			return null;
		}
		Bonus bonus;
		if (!hiddenBonuses.TryGetValue(bonusId, out bonus))
		{
			bonus = new OneTimeBonus(bonusId, new Reward(RewardType.RUBIES, HiddenBonusRubies));
			hiddenBonuses.Add(bonusId, bonus);
		}
		return bonus;
	}
}

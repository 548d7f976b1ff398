/// <summary>
/// Keys of BonusSetup's fixed bonuses: chained daily, registration, VIP rubies.
/// </summary>
public enum BonusKind
{
	ChainedBonus,
	RegistrationBonus,
	VipBonusRubies
}

/// <summary>
/// Five named bonus types: one time, daily, daily chained, referral, VIP.
/// </summary>
public enum BonusType
{
	ONE_TIME,
	PER_DAY,
	PER_DAY_CHAINED,
	REFERRAL,
	VIP
}

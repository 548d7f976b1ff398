/// <summary>
/// Kinds of wealth the player holds: counted balances and perks (enchants). The server sends them
/// by name.
/// </summary>
public enum WealthType
{
	RUBIES,
	LIVES,
	BONUS_RUBIES,
	UNLIMITED_LIVES,
	NO_ADS,
	PREMIUM_ACCOUNT,
	PREMIUM_ACCOUNT_SUBSCRIPTION
}

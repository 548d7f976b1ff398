/// <summary>
/// Kinds of reward: rubies, lives, boosters, gold, stars, items, unlimited lives.
/// </summary>
public enum RewardType
{
	RUBIES,
	LIFE,
	BOOSTER,
	GOLD,
	STARS,
	ITEM,
	UNLIMITED_LIVES
}

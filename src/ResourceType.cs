/// <summary>
/// Kinds of resource: lives, rubies, stars, gifts, mail, friends, artifacts, campaigns, premium
/// account.
/// </summary>
public enum ResourceType
{
	Life,
	Ruby,
	Star,
	Gift,
	Mail,
	Friends,
	Artifact,
	Campaigns,
	PremiumAccount
}

/// <summary>
/// Three tab kinds, valued 0 to 2 in declaration order.
/// </summary>
public enum TabType
{
	Ruby,
	RemoveAds,
	PremiumAccount
}

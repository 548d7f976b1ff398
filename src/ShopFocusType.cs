/// <summary>
/// Which part of the shop opens in front.
/// </summary>
public enum ShopFocusType
{
	Ruby,
	RemoveAds,
	PremiumAccountSell
}

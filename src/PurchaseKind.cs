/// <summary>
/// Store products. Each name is the store SKU, so product ids parse back with Enum.Parse.
/// </summary>
public enum PurchaseKind
{
	None,
	purchase_120_rubies_playstore,
	purchase_1500_rubies_playstore,
	limited_offer_n3,
	no_ads,
	premium_account,
	premium_account_subscription,
	purchase_1h_unlimitedlives_playstore,
	purchase_24h_unlimitedlives_playstore,
	purchase_72h_unlimitedlives_playstore
}

/*
 * Builds the partner configuration at construction time. The partner comes from The.config, and
 * the sign-in flags depend on which partners The.config lists as supported. Everything else is
 * fixed: friends, sharing and leaderboards are on, wealth is kept locally, a dollar currency icon
 * is used, and nine store products have set prices.
 */
using System.Collections.Generic;

/// <summary>
/// The partner this build runs with (The.config.partner) and its config. The sign-ins follow the
/// partners the build supports; the prices are the store's, in US dollars.
/// </summary>
public class PartnerSetup
{
	public PartnerKind partner;
	public PartnerConfig currentPartnerConfig;

	public PartnerSetup()
	{
		partner = The.config.partner;
		// Ok sign-in is allowed when either Ok or OkAndroid is supported; each of the other three
		// sign-ins needs its own partner.
		HashSet<PartnerKind> supported = The.config.supportedPartnersSet;
		// For every product the first and fourth arguments are equal, and the fifth numbers the
		// products 1 to 9. For the 1500-ruby product the second and third arguments, 1200 and 300,
		// add up to the 1500 in its name.
		currentPartnerConfig = new PartnerConfig
		{
			isFriendsSupported = true,
			canLoginWithFb = supported.Contains(PartnerKind.Facebook),
			canLoginWithOk = supported.Contains(PartnerKind.Ok) || supported.Contains(PartnerKind.OkAndroid),
			canLoginWithGoogle = supported.Contains(PartnerKind.GooglePlus),
			canLoginWithKakao = supported.Contains(PartnerKind.Kakao),
			canShare = true,
			enabledLeaderboards = true,
			partnerCurrencyIcon = "currency_usd",
			localWealth = true,
			prices = new Dictionary<PurchaseKind, ItemPrice>
			{
				{ PurchaseKind.purchase_120_rubies_playstore, new ItemPrice(0.99f, 120, 0, 0.99f, 1) },
				{ PurchaseKind.purchase_1500_rubies_playstore, new ItemPrice(9.99f, 1200, 300, 9.99f, 2) },
				{ PurchaseKind.limited_offer_n3, new ItemPrice(4.99f, 500, 250, 4.99f, 3, true, true) },
				{ PurchaseKind.no_ads, new ItemPrice(2.99f, 0, 0, 2.99f, 4, false, true) },
				{ PurchaseKind.premium_account, new ItemPrice(4.99f, 0, 0, 4.99f, 5) },
				{ PurchaseKind.premium_account_subscription, new ItemPrice(2.99f, 0, 0, 2.99f, 6) },
				{ PurchaseKind.purchase_1h_unlimitedlives_playstore, new ItemPrice(0.99f, 0, 0, 0.99f, 7, true) },
				{ PurchaseKind.purchase_24h_unlimitedlives_playstore, new ItemPrice(1.99f, 0, 0, 1.99f, 8, true) },
				{ PurchaseKind.purchase_72h_unlimitedlives_playstore, new ItemPrice(3.99f, 0, 0, 3.99f, 9, true) }
			}
		};
	}
}

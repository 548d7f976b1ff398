using System.Collections.Generic;

/// <summary>
/// What the current partner (store or network) offers: product prices, the sign-ins and sharing
/// it allows, and whether wealth is kept on the device.
/// </summary>
public class PartnerConfig
{
	public Dictionary<PurchaseKind, ItemPrice> prices = new Dictionary<PurchaseKind, ItemPrice>();
	public bool isFriendsSupported;
	public bool canLoginWithFb;
	public bool canLoginWithOk;
	public bool canLoginWithGoogle;
	public bool canLoginWithKakao;
	public bool canShare;
	public bool autoShare;
	public bool enabledLeaderboards;
	public bool authDisabled;
	public string partnerCurrencyIcon = string.Empty;
	public bool realMoneyPurchaseDisabled;
	/// <summary>
	/// The device owns rubies and lives and refills lives by its own timer; server balances are
	/// not applied.
	/// </summary>
	public bool localWealth;
}

using UnityEngine;

/// <summary>
/// Run-wide switches (cheats, fake purchases, bot play) and the game's identity towards the
/// server. projectConfig is the build's config, The.config.
/// </summary>
public static class GlobalSetup
{
	/// <summary>
	/// The game's id on the server (auth, special events, custom prices, level patches).
	/// </summary>
	public static string gameId = "game";

	public static bool cheats;
	/// <summary>
	/// Purchases are granted without the store (developer scenes only).
	/// </summary>
	public static bool fakePurchases;
	/// <summary>
	/// An automated player runs the game; popups close sooner.
	/// </summary>
	public static bool bot;

	public static float timeScale = 1f;

	public static GameConfig projectConfig
	{
		get { return The.config; }
	}

	public static string deviceID
	{
		get { return DeviceUniqueIdentifier.Get(); }
	}

	public static float GetTimeScale()
	{
		return timeScale;
	}

	/// <summary>
	/// Every paid product also removes the ads.
	/// </summary>
	public static bool GiveNoAds(PurchaseKind type)
	{
		return type != PurchaseKind.None;
	}

	/// <summary>
	/// Whether a product shows the "no ads" badge: it removes ads and the player still has them.
	/// </summary>
	public static bool ShowNoAds(PurchaseKind type)
	{
		return GiveNoAds(type) && !Wealth.IsNoAdsAccount();
	}

	/// <summary>
	/// Logs settings that keep the game from running as built.
	/// </summary>
	public static void CheckProjectSettings()
	{
		if (string.IsNullOrEmpty(projectConfig.bundleID))
		{
			Debug.LogError("Project settings: bundleID is not set");
		}
		if (projectConfig.campaignInfo.Count == 0)
		{
			Debug.LogError("Project settings: no campaigns in campaignInfo");
		}
		if (!projectConfig.supportedPartnersSet.Contains(The.partnerSetup.partner))
		{
			Debug.LogWarning("Project settings: partner " + The.partnerSetup.partner + " is not in supportedPartnersSet");
		}
	}
}

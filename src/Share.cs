/// <summary>
/// Shares the player's results through the current partner (its CallStreamPublish), where the
/// partner config allows sharing.
/// </summary>
public static class Share
{
	public static bool CanShare()
	{
		return The.paymentService != null && The.paymentService.CanShare();
	}

	/// <summary>
	/// Whether wins are shared without asking.
	/// </summary>
	public static bool AutoShare()
	{
		return CanShare() && The.paymentService.AutoShare();
	}

	/// <summary>
	/// The sprite of the network that shares, or an empty string when sharing is off.
	/// </summary>
	public static string GetPartnerShareIcon()
	{
		if (!CanShare())
			return string.Empty;
		return "share_" + Auth.GetCurrentPartnerKind().ToString().ToLower();
	}

	/// <summary>
	/// The automatic share of a win.
	/// </summary>
	public static void ShareWin(int stars)
	{
		ShareWin(stars, DifficultyLevel.Normal, true);
	}

	public static void ShareWin(int stars, DifficultyLevel difficulty, bool automatic)
	{
		if (!CanShare() || The.levelAbstract == null)
			return;
		ShareObject shareObject = new ShareObject
		{
			type = ShareActionTypes.Win,
			title = Localization.Get("ShareWinTitle"),
			message = string.Format(Localization.Get("ShareWinMessage"), The.levelAbstract.levelParameters.indexTotal, stars),
			imageUrl = ShareFunctions.GetImageFolder() + "share.png",
			imageHref = The.paymentService.GetPartnerUrl()
		};
		The.paymentService.CallStreamPublish(shareObject, automatic);
	}
}

using System.Collections.Generic;

/// <summary>
/// Sprite names of the interface icons in the default atlas (GuiSettings checks that the atlas
/// holds each of them) and of the reward icons.
/// </summary>
public static class IconsHelper
{
	public static readonly Dictionary<Icons, string> icons = new Dictionary<Icons, string>
	{
		{ Icons.Gift, "icon-gift" },
		{ Icons.Key, "icon-key" },
		{ Icons.Life, "icon-life" },
		{ Icons.LifeBroken, "icon-life-broken" },
		{ Icons.Warning, "icon-warning" },
		{ Icons.Ruby, "icon-ruby" },
	};

	/// <summary>
	/// Other sizes than Normal add the size to the name: "icon-gift-large".
	/// </summary>
	public static string Get(Icons icon, IconSize size = IconSize.Normal)
	{
		string spriteName = icons[icon];
		return size == IconSize.Normal ? spriteName : spriteName + "-" + size.ToString().ToLower();
	}

	/// <summary>
	/// Boosters use "Booster" plus the spell ("BoosterAddMoves"), items the artifact's name.
	/// </summary>
	public static string Convert(RewardType rewardType, SpellKind spellKind, ArtifactKind artifactKind)
	{
		switch (rewardType)
		{
			case RewardType.RUBIES:
				return Get(Icons.Ruby);
			case RewardType.LIFE:
				return Get(Icons.Life);
			case RewardType.UNLIMITED_LIVES:
				return "icon-unlimited-lives";
			case RewardType.STARS:
				return "icon-star";
			case RewardType.GOLD:
				return "icon-gold";
			case RewardType.BOOSTER:
				return "Booster" + spellKind;
			case RewardType.ITEM:
				return artifactKind.ToString();
		}
		return string.Empty;
	}
}

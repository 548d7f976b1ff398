using System;
using System.Collections.Generic;

/// <summary>
/// The build's settings (The.config): identity, partner, feature flags, campaigns, SDK keys and
/// the addresses of the services. Values ship here; an address can be pointed elsewhere with an
/// environment variable (GAME_SERVER_URL, HOUSE_ADS_URL, LEVELS_URL, LOGS_URL), whose defaults
/// are local.
/// </summary>
public class GameConfig
{
	public string bundleID = "com.example.game";
	public string iOSAppID = string.Empty;
	public string Version = "1.0";
	public string gameGroup = "game";
	public Language defaultLanguage = Language.English;

	public PartnerKind partner = PartnerKind.PlaystoreAndroid;
	public HashSet<PartnerKind> supportedPartnersSet = new HashSet<PartnerKind>
	{
		PartnerKind.PlaystoreAndroid, PartnerKind.Facebook, PartnerKind.GooglePlus
	};

	public HashSet<Flag> flags = new HashSet<Flag>
	{
		Flag.GUI_BOUNCE_BUTTONS, Flag.HasGiftConfirmations, Flag.HasUserAgreementPopup, Flag.LOCAL_BONUSES,
		Flag.SHOW_HOUSEADS, Flag.SPAWN_TEXT_STAR, Flag.ShowMailBox, Flag.VIP_ENABLED
	};

	public List<string> featureList = new List<string> { "Android: Google Play Games Library" };

	public Dictionary<Campaign, CampaignConfig> campaignInfo = new Dictionary<Campaign, CampaignConfig>
	{
		{ Campaign.FirstCampaign, new CampaignConfig { campaign = Campaign.FirstCampaign, type = LevelType.Normal } }
	};

	/// <summary>
	/// Highest level index seen per campaign; campaigns missing here are not known to this build.
	/// </summary>
	public Dictionary<Campaign, int> levelCountDict = new Dictionary<Campaign, int>();

	public List<SpellAvailability> avaibleSpells = new List<SpellAvailability>
	{
		new SpellAvailability(SpellKind.Killer, 1),
		new SpellAvailability(SpellKind.AddMoves, 1),
		new SpellAvailability(SpellKind.AddTime, 1)
	};

	public int starringScene = 4;
	public string editorScene = "LevelEditor";

	public string serverUrl = Setting("GAME_SERVER_URL", "http://127.0.0.1:8650/");
	public string houseAdsUrl = Setting("HOUSE_ADS_URL", "http://127.0.0.1:8650/houseads");
	public string levelsUrl = Setting("LEVELS_URL", "http://127.0.0.1:8650/levels/editor/");
	public string logsUrl = Setting("LOGS_URL", "http://127.0.0.1:8650/logs");

	public string FBInviteUrl = string.Empty;
	public string FBInviteImageUrl = string.Empty;
	public Dictionary<string, string> leaderboardsGooglePlayDict = new Dictionary<string, string>();

	// Keys of the partner SDKs; an empty key leaves that SDK unused.
	public string kakaoAppId = string.Empty;
	public string kakaoSecret = string.Empty;
	public string avocadoCpId = string.Empty;
	public string avocadoCpKey = string.Empty;
	public string gcmSenderId = string.Empty;
	public string toastAppkey = string.Empty;
	public string ixtyKey = string.Empty;
	public string adjustToken = string.Empty;
	public string appsFlyerKey = string.Empty;

	public bool HasFlag(Flag flag)
	{
		return flags.Contains(flag);
	}

	/// <summary>
	/// Records that the campaign has a level at the 1-based index, raising its known level count.
	/// </summary>
	public void UpdateLevelCount(Campaign campaign, int index)
	{
		int count;
		if (!levelCountDict.TryGetValue(campaign, out count) || count < index)
		{
			levelCountDict[campaign] = index;
		}
		CampaignConfig config;
		if (campaignInfo.TryGetValue(campaign, out config) && config.levelCount < index)
		{
			config.levelCount = index;
		}
	}

	static string Setting(string name, string fallback)
	{
		string value = Environment.GetEnvironmentVariable(name);
		return string.IsNullOrEmpty(value) ? fallback : value;
	}
}

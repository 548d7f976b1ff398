/// <summary>
/// The game's registry. The settings, setups and scene logic are created here with the build's
/// own values, in this order (LanguageSetup reads The.config); the current game, level, progress
/// and payment service are set while the game runs.
/// </summary>
public static class The
{
	public static GameConfig config = new GameConfig();
	public static GameSetup setup = new GameSetup();
	public static PartnerSetup partnerSetup = new PartnerSetup();
	public static LanguageSetup languageSetup = new LanguageSetup();
	public static CampaignSetupAbstract campaignSetup = new CampaignSetup();
	public static SpellSetupAbstract spellSetup = new SpellSetup();
	public static BonusSetupAbstract bonusSetup = new BonusSetup();
	public static RubySetupAbstract rubySetup = new RubySetup();
	public static Campaigns campaigns = new Campaigns();
	public static ScenesLogic scenesLogic = new ScenesLogic();

	/// <summary>
	/// Set by the SoundManager of the running scene; null when the scene has none.
	/// </summary>
	public static SoundManager soundManager;

	public static GameKind gameKind = GameKind.Campaign;
	public static ProgressAbstract progress;
	public static AbstractPaymentService paymentService;
	public static GameLogicAbstract gameLogicAbstract;
	public static LevelConfigAbstract levelAbstract;
	public static LevelConfigAbstract nextLevel;

	/// <summary>
	/// The running game logic when it is the match-three one, else null.
	/// </summary>
	public static GameLogic gameLogic
	{
		get { return gameLogicAbstract as GameLogic; }
	}

	/// <summary>
	/// The level being played when it is a board level config, else null.
	/// </summary>
	public static LevelConfig level
	{
		get { return levelAbstract as LevelConfig; }
	}
}

/// <summary>
/// The game's campaign order: campaigns follow the Campaign enum, each unlocked by the one before.
/// </summary>
public class CampaignSetup : CampaignSetupAbstract
{
}

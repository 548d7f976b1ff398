/// <summary>
/// The game's boosters: the ones The.config makes available, each from its configured level.
/// </summary>
public class SpellSetup : SpellSetupAbstract
{
	public SpellSetup()
	{
		InitAvailableSpellsFromConfig();
	}
}

/// <summary>
/// Kinds of game; GameLogic records wins and failures in progress only for Campaign.
/// </summary>
public enum GameKind
{
	Campaign,
	Dev,
	Editor,
	RandomServerLevel,
	OpenSource,
	PvP,
	Screensaver
}

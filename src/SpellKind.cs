/// <summary>
/// Booster kinds; TutorialStep falls back to None when booster is missing.
/// </summary>
public enum SpellKind
{
	None,
	AddMoves,
	AddTime,
	Killer,
	HydraulicServoAmplifier
}

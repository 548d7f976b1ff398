/// <summary>
/// The kinds an Artifact can be; None is the fallback when reading JSON.
/// </summary>
public enum ArtifactKind
{
	None,
	Ruby,
	Ring,
	RubyRing,
	Crown,
	UltimateRuby,
	DeadlyRuby,
	UnlockerRuby,
	RubyMultiplier,
	HydraulicServoAmplifier
}

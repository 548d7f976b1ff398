/// <summary>
/// Tutorial kinds, valued 0 to 2, with None first.
/// </summary>
public enum TutorialKind
{
	None,
	Booster,
	Lives
}

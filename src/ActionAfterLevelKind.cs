/// <summary>
/// Three named places to go once a level ends.
/// </summary>
public enum ActionAfterLevelKind
{
	NextLevel,
	WorldMap,
	MainMenu
}

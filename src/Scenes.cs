/// <summary>
/// Build indexes of the scenes; 0 is the loader.
/// </summary>
public enum Scenes
{
	Menu = 1,
	Game = 2,
	WorldMap = 3
}

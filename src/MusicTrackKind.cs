/// <summary>
/// Music track choice; any value other than MainMenu gets the in-game clip.
/// </summary>
public enum MusicTrackKind
{
	MainMenu,
	InGame
}

/// <summary>
/// The win window of the last level of the game.
/// </summary>
public class LastWinLevelPopup : WinLevelPopup
{
}

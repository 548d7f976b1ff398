/// <summary>
/// The win window of a bonus level completed for the first time.
/// </summary>
public class PopupBonusPassed : WinLevelPopup
{
}

/// <summary>
/// A level's state for the player: Unknown, Locked, Unlocked or Completed.
/// </summary>
public enum LevelStatus
{
	Unknown,
	Locked,
	Unlocked,
	Completed
}

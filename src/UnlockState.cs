/// <summary>
/// Values for an unlock state, from Locked through Unlocked to Completed.
/// </summary>
public enum UnlockState
{
	Locked,
	LockedAutomaticNotMet,
	LockedAutomaticMet,
	LockedAllMet,
	Unlocked,
	Completed
}

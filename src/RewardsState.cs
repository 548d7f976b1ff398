/// <summary>
/// Whether a reward was received; None, being zero, is the default.
/// </summary>
public enum RewardsState
{
	None,
	Received
}

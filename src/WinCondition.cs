/// <summary>
/// Goals a level can require; None, value 0, is the unset default.
/// </summary>
public enum WinCondition
{
	None,
	Scores,
	DestroyTargetItems,
	CollectTargetItems,
	ShowTargetItems,
	DestroyAllJelly,
	DestroyAllChocolate,
	DestroyAllMovingJelly,
	DestroyAllCakeCandy,
	DestroyAllCreme,
	DestroyAllChangeling
}

/// <summary>
/// Why a level was lost: MovesOut, TimeOut or ManualLost.
/// </summary>
public enum LostCondition
{
	MovesOut,
	TimeOut,
	ManualLost
}

/// <summary>
/// Candy colours. The value indexes the per-colour prefab arrays, so None (a random colour) comes
/// first and the colours follow in prefab order.
/// </summary>
public enum ColorKind
{
	None,
	Red,
	Orange,
	Yellow,
	Green,
	Blue,
	Purple
}

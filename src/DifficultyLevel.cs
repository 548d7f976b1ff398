/// <summary>
/// A difficulty setting that has a single value, Normal.
/// </summary>
public enum DifficultyLevel
{
	Normal
}

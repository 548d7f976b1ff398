/// <summary>
/// Difficulty category kept in level parameters; None is its only value.
/// </summary>
public enum LevelDifficultyCategory
{
	None
}

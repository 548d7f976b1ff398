using System.Collections.Generic;

/// <summary>
/// Lookup tables between the game's enums.
/// </summary>
public static class EnumHelper
{
	/// <summary>
	/// The monster that stands for each race; a race missing here shows the generic face.
	/// </summary>
	public static Dictionary<Race, MonsterKind> RaceMonsterKinds = new Dictionary<Race, MonsterKind>();
}

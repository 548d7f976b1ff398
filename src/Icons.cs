/// <summary>
/// Interface icons; IconsHelper.icons maps each one to its sprite name.
/// </summary>
public enum Icons
{
	Gift,
	Key,
	Life,
	LifeBroken,
	Warning,
	Ruby
}

/// <summary>
/// Icon sizes; Normal adds no suffix to the sprite name.
/// </summary>
public enum IconSize
{
	Normal
}

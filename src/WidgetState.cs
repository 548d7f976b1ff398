/// <summary>
/// Widget states; Normal, as value 0, is the default of an unset field.
/// </summary>
public enum WidgetState
{
	Normal,
	Active,
	Passive
}

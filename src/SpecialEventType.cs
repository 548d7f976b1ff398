/// <summary>
/// Kinds of special event; SALE_POPUP, valued 0, is the only one.
/// </summary>
public enum SpecialEventType
{
	SALE_POPUP
}

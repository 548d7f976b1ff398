/// <summary>
/// Tag that Logger puts in front of a message; NONE leaves the message as it is.
/// </summary>
public enum LogPrefixKind
{
	NONE
}

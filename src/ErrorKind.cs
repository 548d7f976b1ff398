/// <summary>
/// Three levels of severity of a logged message: debug, warning, error.
/// </summary>
public enum ErrorKind
{
	Debug,
	Warning,
	Error
}

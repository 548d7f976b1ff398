/// <summary>
/// Pairs an error message with its ErrorKind category.
/// </summary>
public class ErrorWithKind
{
	public string Message;
	public ErrorKind ErrorKind;
}

/// <summary>
/// Sizes of the versus images.
/// </summary>
public enum VersusImageKind
{
	Small
}

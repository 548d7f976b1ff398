/// <summary>
/// The quality level in effect (0 to 6), as QualityDetection sets it.
/// </summary>
public static class QualityLevel
{
	public static int GetLevel()
	{
		return QualityDetection.GetLevel();
	}
}

/// <summary>
/// Graphics quality levels, lowest first. The int value is the level number (0 to 6) that
/// QualityDetection and InversedQualityGroup use.
/// </summary>
public enum Quality
{
	VeryLow,
	Low,
	Medium,
	High,
	VeryHigh,
	Ultra,
	Max
}

/// <summary>
/// Durations of the unlimited lives products.
/// </summary>
public enum UnlimitedLivesType
{
	Hour1,
	Day1,
	Day3
}

/// <summary>
/// Four statistics backends, valued 0 to 3 in declaration order.
/// </summary>
public enum StatisticsKind
{
	Splunk,
	PHP,
	Firebase,
	Kakao
}

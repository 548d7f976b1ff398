// Stands in for the Bazaar / Myket store client: no store answers, so GetInfo reports false and the
// download figures stay unknown (-1).
using System;

public class BazaarClient
{
	public static readonly BazaarClient Instance = new BazaarClient();

	public int downloadsCount = -1;
	public float downloadsPercentage = -1f;

	public void GetInfo(string packageName, Action<bool> callback)
	{
		callback(false);
	}
}

using System.Collections.Generic;

/// <summary>
/// What the server gave at sign-in: the login token (with the new-account flag and the server
/// day) and the bonuses waiting to be shown, which the game adds to while it runs.
/// </summary>
public class LoginData
{
	public LoginToken loginToken;
	public List<BonusResponse> bonuses;

	public LoginData(LoginToken loginToken)
	{
		this.loginToken = loginToken;
		bonuses = loginToken.bonuses ?? new List<BonusResponse>();
	}
}

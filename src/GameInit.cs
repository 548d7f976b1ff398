/// <summary>
/// A player signed in to the game server, with the rubies and the save state at that moment.
/// </summary>
public class GameInit : GameStat
{
	public string partner;
	public int diamonds;
	public string localSaveHash;
	public string remoteSaveHash;

	public static void PlayerAuthorized(AuthData auth, SaveProgressState saveState, int diamonds, string partner)
	{
		Report(new GameInit
		{
			partner = partner,
			diamonds = diamonds,
			localSaveHash = saveState != null ? saveState.localSaveHash : null,
			remoteSaveHash = saveState != null ? saveState.remoteSaveHash : null
		});
	}
}

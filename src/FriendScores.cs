/// <summary>
/// One friend's score as a social network reports it.
/// </summary>
public class FriendScores
{
	public string uid;
	public long scores;

	public FriendScores(string friendId, long scores)
	{
		uid = friendId;
		this.scores = scores;
	}
}

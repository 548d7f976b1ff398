/// <summary>
/// Profile of an opponent: name, photo url and rating.
/// </summary>
public class OpponentInfoResponse
{
	public string name;
	public string photo;
	public int rating;
}

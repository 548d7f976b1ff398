/*
 * Parses the server's player profile, given as JSON text or as an object, into nick, photo and
 * rating, and formats it for logs.
 */
using Boomlagoon.JSON;

/// <summary>
/// The signed-in player's own profile on the server: nick, photo url and rating.
/// </summary>
public class PlayerInfoResponse
{
	public string nick;
	public string photo;
	public int rating;

	public PlayerInfoResponse() { }

	public static PlayerInfoResponse Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static PlayerInfoResponse DeserializeJson(JsonObject source)
	{
		// A null object gives a null response, not an empty one.
		if (source == null)
			return null;
		PlayerInfoResponse result = new PlayerInfoResponse();
		result.nick = source.GetString("nick");
		result.photo = source.GetString("photo");
		// The rating is read as a long; the cast to int keeps only its low 32 bits in the default
		// unchecked context.
		result.rating = (int)source.GetLong("rating");
		return result;
	}

	public override string ToString()
	{
		return string.Format("PlayerInfoResponse: Nick: {0}, Photo: {1}, Rating: {2}", nick, photo, rating);
	}
}

/// <summary>
/// What a share posts: the kind of event, title and message, the picture and the link the post
/// leads to.
/// </summary>
public class ShareObject
{
	public ShareActionTypes type;
	public string title;
	public string message;
	public string imageUrl;
	public string imageHref;
}

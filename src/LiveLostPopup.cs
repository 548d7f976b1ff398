/// <summary>
/// Tells that the lost level took a life.
/// </summary>
public class LiveLostPopup : IngamePopup
{
}

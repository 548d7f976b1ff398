/// <summary>
/// Kinds of messages between friends; sent and stored by name.
/// </summary>
public enum GiftType
{
	LIFE,
	GIFT,
	ACCEPT,
	REJECT,
	ITEM_REQUEST,
	ITEM_RESPONSE,
	MESSAGE,
	UNLOCK,
	UNLOCK_ACCEPTED
}

using UnityEngine;

/// <summary>
/// A friend's face on the world map, next to the level the friend reached. A tap offers to send
/// the friend a life.
/// </summary>
public class FriendButtonUnity : MonoBehaviour
{
	public GameObject photo;
	public GameObject loading;
	public UILabel nameLabel;
	public FriendInfo friendInfo;

	public void SetFriendInfo(FriendInfo friendInfo, MonsterKind fallBackFace, int photoW, int photoH)
	{
		Sync(friendInfo);
		friendInfo.GetPhoto(loading, photo, fallBackFace, photoW, photoH);
	}

	/// <summary>
	/// Takes the newer info of the same friend, keeping the photo shown.
	/// </summary>
	public void Sync(FriendInfo friendInfo)
	{
		this.friendInfo = friendInfo;
		if (nameLabel != null)
			nameLabel.text = friendInfo.GetName();
	}

	public void OnMouseDownCustom()
	{
		if (friendInfo != null)
			SendGiftPopup.ShowPopup(friendInfo);
	}
}

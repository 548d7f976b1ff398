using UnityEngine;

/// <summary>
/// One row of a level's friend scores: place, photo, name and score; the player's own row is
/// highlighted.
/// </summary>
public class FriendScore : MonoBehaviour
{
	public UILabel placeLabel;
	public UILabel nameLabel;
	public UILabel scoreLabel;
	public GameObject photo;
	public GameObject loading;
	public GameObject meHighlight;
	public UIDragScrollView dragScroll;

	public void SetFriendInfo(FriendInfo thisFriendInfo)
	{
		if (nameLabel != null)
			nameLabel.text = thisFriendInfo.GetFullName();
		thisFriendInfo.GetPhoto(loading, photo, MonsterKind.None, 100, 100);
	}

	public void SetScore(int playerScore)
	{
		if (scoreLabel != null)
			scoreLabel.text = playerScore.ToString();
	}

	public void SetPlace(int place)
	{
		if (placeLabel != null)
			placeLabel.text = place.ToString();
	}

	public void SetMe()
	{
		if (meHighlight != null)
			NGUITools.SetActiveSelf(meHighlight, true);
	}
}

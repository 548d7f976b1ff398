using Boomlagoon.JSON;
using UnityEngine;

/// <summary>
/// Made-up friends for trying the friend screens without a social network.
/// </summary>
public static class FriendsTest
{
	static readonly string[] names = { "Anna", "Ben", "Clara", "David", "Eva", "Felix", "Greta", "Hugo" };
	static readonly string[] lastNames = { "Smith", "Berg", "Novak", "Weber", "Silva", "Kim", "Olsen", "Rossi" };
	const int Count = 7;

	public static string GenerateRandomName()
	{
		return names[Random.Range(0, names.Length)];
	}

	public static string GenerateRandomLastName()
	{
		return lastNames[Random.Range(0, lastNames.Length)];
	}

	/// <summary>
	/// A JSON array of SyncFriend objects with uids "uid0" to "uid6", the senders of
	/// GuiTestUtils' random gifts, as payment services read in SyncFriends.
	/// </summary>
	public static string GetSyncFriendsString()
	{
		JSONArray friends = new JSONArray();
		for (int i = 0; i < Count; i++)
		{
			friends.Add(new SyncFriend("uid" + i, GenerateRandomName(), string.Empty, GenerateRandomLastName(), null).SerializeJson());
		}
		return friends.ToString();
	}

	public static FriendInfo GetRandomFriendInfo()
	{
		return new FriendInfo
		{
			uid = "uid" + Random.Range(0, Count),
			name = GenerateRandomName(),
			lastName = GenerateRandomLastName(),
			photo = string.Empty,
			online = Random.Range(0, 2) == 1
		};
	}
}

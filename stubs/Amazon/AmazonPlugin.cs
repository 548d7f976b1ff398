// Stands in for the Amazon sign-in plugin that AmazonPaymentService calls: Authenticate signs in
// the local player (SignIn.LocalPlayer) and RequestFriends answers whether that player's friends
// could be had, which needs a signed-in player. Callbacks run at once.
using System;
using SignIn;

public static class AmazonPlugin
{
	// The signed-in player's id; null before Authenticate.
	public static string PlayerId { get; private set; }

	public static void Authenticate(Action<bool> callback)
	{
		PlayerId = LocalPlayer.Id;
		callback(true);
	}

	public static void RequestFriends(Action<bool> callback)
	{
		callback(PlayerId != null);
	}
}

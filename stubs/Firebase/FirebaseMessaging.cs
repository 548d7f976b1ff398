// Stands in for Firebase Cloud Messaging (Firebase.Messaging): hands out one token for the process,
// raised to each TokenReceived handler as it subscribes. No message ever arrives by itself;
// topic subscriptions are printed.
using System;
using UnityEngine;

namespace Firebase.Messaging
{
	public class FirebaseNotification
	{
		public string Title { get; internal set; }
		public string Body { get; internal set; }
	}

	public class FirebaseMessage
	{
		public FirebaseNotification Notification { get; internal set; }
	}

	public class TokenReceivedEventArgs : EventArgs
	{
		public TokenReceivedEventArgs(string token)
		{
			Token = token;
		}

		public string Token { get; private set; }
	}

	public class MessageReceivedEventArgs : EventArgs
	{
		public MessageReceivedEventArgs(FirebaseMessage message)
		{
			Message = message;
		}

		public FirebaseMessage Message { get; private set; }
	}

	public static class FirebaseMessaging
	{
		static readonly string token = Guid.NewGuid().ToString("N");
		static EventHandler<TokenReceivedEventArgs> tokenReceived;

		public static event EventHandler<TokenReceivedEventArgs> TokenReceived
		{
			add
			{
				tokenReceived += value;
				value(null, new TokenReceivedEventArgs(token));
			}
			remove { tokenReceived -= value; }
		}

		public static event EventHandler<MessageReceivedEventArgs> MessageReceived;

		public static void Subscribe(string topic)
		{
			Debug.Log("Firebase messaging: subscribed to topic " + topic);
		}
	}
}

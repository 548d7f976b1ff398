/*
 * Links Firebase Cloud Messaging to the game server and an Android Java helper. Register lazily
 * creates one persistent FCMBridge object, then hooks the static token and message handlers unless
 * the IgnoreGCM flag is set. A received token is posted to the server through that instance, and
 * the device joins every topic in TOPICS. Incoming notifications that have both a title and a body
 * are passed to the Java helper. GetGoogleAdId reads the advertising ID through the same Java
 * class and caches it.
 */
using System;
using UnityEngine;
using Firebase.Messaging;
using Firebase.Analytics;


public class FCMBridge : MonoBehaviour
{
	private static string[] TOPICS = {"global"};
	private static FCMBridge instance;

    /// <summary>
    /// Static, so the Java class is resolved when FCMBridge is first used. Both notification
    /// display and the advertising ID go through it.
    /// </summary>
    static AndroidJavaClass javaClass = new AndroidJavaClass("com.dalderio.fcmclient.FCMManager");

    // Call this to register on server
    public void RegisterOnServer (string registrationId) {
		Debug.Log("FCM: Register On Server: " + registrationId);
        try {
            Server.SendPostRequest(RegisterGCMRequest.CreateRequest(registrationId), (request) => {
                bool parsedResult;
                // The reply is parsed as a bool only for the log line; unparsable text yields
                // false and nothing else uses the result.
                bool.TryParse(request.ResponseText(), out parsedResult);
                Debug.Log("FCM: Server Response is " + request.ResponseText() + " parsedAs " + parsedResult);
            });
        } catch (Exception) {
            Debug.Log("Server FCM registration failed");
        }
	}
		
	public void OnDestroy () {
		Firebase.Messaging.FirebaseMessaging.MessageReceived -= OnMessageReceived;
		Firebase.Messaging.FirebaseMessaging.TokenReceived -= OnTokenReceived;
	}

	#region EventCallbacks

	public static void OnTokenReceived(object sender, TokenReceivedEventArgs token) {
		Debug.Log("Received FCM Token " + token.Token);
		// Relies on instance being set, which Register ensures before it hooks this handler.
		instance.RegisterOnServer(token.Token);
		foreach (string topic in TOPICS) {
			FirebaseMessaging.Subscribe(topic);
		}
	}
	public static void OnMessageReceived(object sender, MessageReceivedEventArgs messageReceivedEvent) {
		FirebaseMessage receivedMessage = messageReceivedEvent.Message;
		if (receivedMessage != null) {
			if (receivedMessage.Notification != null) {
				String title = receivedMessage.Notification.Title;
				String body = receivedMessage.Notification.Body;

                if (!string.IsNullOrEmpty (title) && !string.IsNullOrEmpty(body))
                    javaClass.CallStatic("sendNotification", title, body);
            }
		}
	}
    #endregion


    internal static string googleAdId = null;
    public static string GetGoogleAdId() {
		// Cached after the first non-empty result. A failed or empty lookup stores null or empty,
		// so the next call asks the Java side again.
		if (!string.IsNullOrEmpty(googleAdId)) {
			return googleAdId;
		}
			
		if (instance == null) {
			FCMBridge.Init();
		}
        Debug.Log("Retrieving Google Advertising ID");
        string id = null;
        try {
            id = javaClass.CallStatic<string>("getAdvertisingId");
            Debug.Log("Recieved Google Advertising ID: " + id);
        } catch (Exception e) {
            Debug.LogWarning("Failed to get Advertising ID: " + e);
        }
        googleAdId = id;
		return googleAdId;
	}

    private static void Init() {
    	if (instance != null) {
    		return;
    	}

    	GameObject go = new GameObject("FCMBridge");
	    DontDestroyOnLoad(go);
        instance = go.AddComponent<FCMBridge>();
    }

    public static void Register () {
    	if (instance == null) {
    		FCMBridge.Init();
    	}
		if (The.config.HasFlag(Flag.IgnoreGCM)){
			return;
		}
		Firebase.Messaging.FirebaseMessaging.TokenReceived += OnTokenReceived;
		Firebase.Messaging.FirebaseMessaging.MessageReceived += OnMessageReceived;
	}
}

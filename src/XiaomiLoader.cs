using UnityEngine;
using System.Collections;


/**
 * This class is part of sdk api interface.
 * On successful login it activates the loader object.
 */
internal class XiaomiLoader : MonoBehaviour
{
	// Name of java class, which will be used by sdk api
	private const string SDK_JAVA_CLASS = "com.dalderio.xiaomi.XiaomiAdapter";
	
	/** 
	 * Get nickname for currently logged in user.
	 * Nickname will be available only after callback 'OnLogin' was called. 
	 */
	public static string nick = null;
	
	/** Get globally unique identifier, which is used by sdk api to identify currently logged in user. */
	public static string uid;

	/** Was logger initialized */
	public static bool initialized;

	public GameObject loader;

	public string appId = string.Empty;

	public string appKey = string.Empty;

	/**
	 * Initializes sdk api and starts login process
	 */
	public void Awake ()
	{
		if (initialized)
		{
			return;
		}
		CallSdkApi("init", appId, appKey);
		Invoke("Login", 0.1f);
	}

	private void Login()
	{
		CallSdkApi("login");
	}

		/** Callback called when login was performed. Parameter data contains nickname and uid */
	private void OnLogin (string data)
	{
		Hashtable infos = (Hashtable)JSON.JsonDecode(data);
		nick = (string)infos["nick"];
		uid = infos["uid"].ToString();
		initialized = true;
		loader.SetActive(true);
		loader.GetComponent<LoaderLogic>().enabled = true;
	}

	private void OnQuit(string tmp)
	{
		Application.Quit();
	}

	private static void CallSdkApi(string apiName, params object[] args)
	{
		Debug.Log("Unity3D " + apiName + " calling...");
		using (AndroidJavaClass jc = new AndroidJavaClass(SDK_JAVA_CLASS))
		{
			jc.CallStatic(apiName, args);
		}
	}
}

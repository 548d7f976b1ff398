/*
 * Lazily creates a single AdmobAdHelper on its own GameObject and keeps it across scene loads.
 * Interstitial failure and dismissal both go through OnInterstitialEnd, which only logs.
 * ShowInterstitialAd calls onComplete at once, and WaitInterstitial calls it after one frame.
 */
using UnityEngine;
using System.Collections;
using System;

public class AdmobAdHelper : MonoBehaviour
{

    private bool showLog = true;
    private static bool _admobLoaded = false;
    private static bool _instanceFound = false;
    private static AdmobAdHelper _instance;


	public static AdmobAdHelper Instance
	{
		// Unity's bool conversion treats a destroyed component as false, so a helper destroyed
		// with its GameObject is replaced by a new one.
		get
		{
			// если объект синглтона еще не создан
			if (!_instance)
			{
				// создаем новый игровой объект
				var singleton = new GameObject("AddmobAdHelper");
				// и крепим к нему скрипт
				_instance = singleton.AddComponent<AdmobAdHelper>();

				// Without this, the helper would be destroyed on the next scene load and the
				// getter would build another one.
				DontDestroyOnLoad(singleton);
			}
			return _instance;
		}
	}
  
    public static void Init()
    {
    }

    public static void LoadInterstitialAd (Action onComplete)
    {
    }



    void Awake()
    {
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }


    void OnFailedToInterstitial (string err)
    {
        Log("ADS ERROR event");
        OnInterstitialEnd();
    }

    void OnDismissInterstitial ()
    {
        Log("ADS dismiss");
        OnInterstitialEnd();
    }


    void OnReceiveAdInterstitial ()
    {
        Log("ADS received");
    }

    void OnInterstitialEnd()
    {
        Log("Interstitial end");
    }



    void PreloadInterstitialAd()
    {
   

    }



    void ShowInterstitialAd(Action onComplete)
    {
        onComplete();
    }

    /// <summary>
    /// The coroutine yields a single frame and then runs onComplete, so the callback comes from the
    /// next frame's coroutine step.
    /// </summary>
    IEnumerator WaitInterstitial(float timeout, Action onComplete)
    {
		yield return null;
        onComplete();
    }

    void Log(string message)
    {
		// Log lines are written only while showLog is true.
		if (showLog) Debug.Log("INTERSTITIALL: " +  message);
    }

  }

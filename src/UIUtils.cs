using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Interface helpers: timeouts, enabling buttons, localized labels, small animations, the
/// camera's visible size and url checks.
/// </summary>
public static class UIUtils
{
	private static TimeoutHost timeoutHost;

	/// <summary>
	/// Runs action after milliseconds of real time (of game time with scaledTime, which stops while
	/// the game is paused). The name only labels the timeout in the log; each call schedules its
	/// own run. blockScreen covers the screen with the block screen prefab until the action runs.
	/// Timeouts outlive scene loads.
	/// </summary>
	public static void SetTimeout(Action action, int milliseconds, string timeoutName = null, bool blockScreen = false, bool scaledTime = false)
	{
		if (timeoutHost == null)
		{
			GameObject host = new GameObject("UIUtilsTimeouts");
			UnityEngine.Object.DontDestroyOnLoad(host);
			timeoutHost = host.AddComponent<TimeoutHost>();
		}
		BlockScreen blocker = null;
		if (blockScreen && GuiBasePrefabs.instance != null && GuiBasePrefabs.instance.blockScreenPrefab != null)
		{
			blocker = NGUITools.AddChild(GuiBase.GetPopupParent(), GuiBasePrefabs.instance.blockScreenPrefab.gameObject).GetComponent<BlockScreen>();
		}
		timeoutHost.StartCoroutine(RunTimeout(action, milliseconds / 1000f, timeoutName, blocker, scaledTime));
	}

	private static IEnumerator RunTimeout(Action action, float seconds, string timeoutName, BlockScreen blocker, bool scaledTime)
	{
		float end = Now(scaledTime) + seconds;
		while (Now(scaledTime) < end)
		{
			yield return null;
		}
		if (blocker != null)
		{
			blocker.StopAnimation();
		}
		if (!string.IsNullOrEmpty(timeoutName))
		{
			Debug.Log("Timeout " + timeoutName);
		}
		action();
	}

	private static float Now(bool scaledTime)
	{
		return scaledTime ? Time.time : Time.realtimeSinceStartup;
	}

	private class TimeoutHost : MonoBehaviour
	{
	}

	/// <summary>
	/// A missing button is skipped, as the popups pass optional buttons.
	/// </summary>
	public static void SetEnabled(UIButton button, bool enabled)
	{
		if (button != null)
		{
			button.isEnabled = enabled;
		}
	}

	/// <summary>
	/// Every button on and under the object, inactive ones included.
	/// </summary>
	public static void SetEnabled(Transform transform, bool enabled)
	{
		foreach (UIButton button in transform.GetComponentsInChildren<UIButton>(true))
		{
			button.isEnabled = enabled;
		}
	}

	public static void Localize(UILabel label, string key)
	{
		if (label != null)
		{
			label.text = Localization.Get(key);
		}
	}

	/// <summary>
	/// Shows the (inactive) buttons one after another, each growing from nothing to its size.
	/// </summary>
	public static void AnimateButtons(List<GameObject> buttons)
	{
		ButtonScaling.ResetDelay();
		foreach (GameObject button in buttons)
		{
			GameObject target = button;
			Vector3 scale = target.transform.localScale;
			SetTimeout(() =>
			{
				if (target == null)
				{
					return;
				}
				NGUITools.SetActiveSelf(target, true);
				TweenScale tween = TweenScale.Begin(target, 0.2f, scale);
				tween.from = Vector3.zero;
			}, (int)(ButtonScaling.NextDelay() * 1000));
		}
	}

	/// <summary>
	/// A copy of the object grows to scale times its size and fades out over duration, then is
	/// destroyed and onFinished runs. The copy sits beside the original, or under parent.
	/// </summary>
	public static void AnimateGhost(GameObject gameObject, int scale, float duration, Action onFinished = null, Transform parent = null)
	{
		if (gameObject == null)
		{
			return;
		}
		Transform ghostParent = parent != null ? parent : gameObject.transform.parent;
		GameObject ghost = ghostParent != null ? NGUITools.AddChild(ghostParent.gameObject, gameObject) : UnityEngine.Object.Instantiate(gameObject);
		ghost.transform.position = gameObject.transform.position;
		ghost.transform.localScale = gameObject.transform.localScale;
		TweenScale.Begin(ghost, duration, gameObject.transform.localScale * scale);
		TweenAlpha fade = TweenAlpha.Begin(ghost, duration, 0f);
		EventDelegate.Set(fade.onFinished, () =>
		{
			NGUITools.Destroy(ghost);
			if (onFinished != null)
			{
				onFinished();
			}
		}, true);
	}

	/// <summary>
	/// The main camera's orthographic view in world units; the screen's pixels without a camera.
	/// </summary>
	public static float GetCameraHeight()
	{
		Camera camera = Camera.main;
		return camera != null ? camera.orthographicSize * 2f : Screen.height;
	}

	public static float GetCameraWidth()
	{
		Camera camera = Camera.main;
		return camera != null ? GetCameraHeight() * camera.aspect : Screen.width;
	}

	/// <summary>
	/// Only absolute http and https addresses can be downloaded.
	/// </summary>
	public static bool CorrectUrl(string url)
	{
		Uri uri;
		return !string.IsNullOrEmpty(url) && Uri.TryCreate(url, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
	}

	public static bool IsUnityIPhonePlayer()
	{
		return Application.platform == RuntimePlatform.IPhonePlayer;
	}

	public static Color SetColorAlpha(Color color, float alpha)
	{
		color.a = alpha;
		return color;
	}
}

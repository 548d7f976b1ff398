using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// A screen that covers a scene change. Load puts up a copy of the preload screen prefab; its
/// start animation calls LoadStarted, which loads the scene asynchronously while the progress goes
/// to the screen and to the caller's setProgress; once the scene is in, the end animation runs and
/// LoadFinished removes the screen. The screen is kept across the load.
/// </summary>
public abstract class PreloadScreen : MonoBehaviour
{
	private static PreloadScreen current;

	private string sceneName;
	private int sceneIndex = -1;
	private Action<float> setProgress;

	protected abstract void _StartAnimation();
	protected abstract void _EndAnimation();
	protected abstract void _SetProgress(float progress);

	public static void Load(int sceneIndex, PreloadScreen preloadScreenPrefab, Action<float> setProgress)
	{
		Load(null, sceneIndex, preloadScreenPrefab, setProgress);
	}

	public static void Load(string sceneName, PreloadScreen preloadScreenPrefab, Action<float> setProgress)
	{
		Load(sceneName, -1, preloadScreenPrefab, setProgress);
	}

	/// <summary>
	/// Without a prefab given, the one of the scene's GuiSettings is used; without any, the scene
	/// loads through ScenesLogic with no screen. A second load while one runs is refused.
	/// </summary>
	private static void Load(string sceneName, int sceneIndex, PreloadScreen preloadScreenPrefab, Action<float> setProgress)
	{
		if (preloadScreenPrefab == null && GuiSettings.GetInstance() != null)
		{
			preloadScreenPrefab = GuiSettings.GetInstance().preloadScreenPrefab;
		}
		if (preloadScreenPrefab == null)
		{
			The.scenesLogic.LoadScene(setProgress, sceneName, sceneIndex);
			return;
		}
		if (current != null)
		{
			Debug.LogError("Already loading scene " + current.sceneName + current.sceneIndex);
			return;
		}
		current = NGUITools.AddChild(GuiBase.GetPopupParent(), preloadScreenPrefab.gameObject).GetComponent<PreloadScreen>();
		current.sceneName = sceneName;
		current.sceneIndex = sceneIndex;
		current.setProgress = setProgress;
		current._StartAnimation();
	}

	protected void SetProgress(float progress)
	{
		_SetProgress(progress);
		if (setProgress != null)
		{
			setProgress(progress);
		}
	}

	/// <summary>
	/// Called by the start animation once the screen covers everything.
	/// </summary>
	protected void LoadStarted()
	{
		transform.parent = null;
		DontDestroyOnLoad(gameObject);
		StartCoroutine(LoadScene());
	}

	private IEnumerator LoadScene()
	{
		AsyncOperation async = sceneName != null ? SceneManager.LoadSceneAsync(sceneName) : SceneManager.LoadSceneAsync(sceneIndex);
		if (async != null)
		{
			while (!async.isDone)
			{
				SetProgress(async.progress);
				yield return null;
			}
			SetProgress(1f);
			GlobalLogic.ResetPause();
		}
		EndAnimation();
	}

	public void EndAnimation()
	{
		_EndAnimation();
	}

	/// <summary>
	/// Called by the end animation: the screen goes and another load may start.
	/// </summary>
	protected void LoadFinished()
	{
		if (current == this)
		{
			current = null;
		}
		Destroy(gameObject);
	}
}

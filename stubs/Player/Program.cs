// The start: does Unity's part in a run. It creates the loader scene's objects (scene 0), lets the
// game load the menu (scene 1) and runs frames until the menu is the active scene.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	const int DefaultFrameCap = 3000;

	static int Main(string[] args)
	{
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")))
			Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "player-data"));
		int frameCap = args.Length > 0 && int.TryParse(args[0], out int n) ? n : DefaultFrameCap;

		// The server stand-in starts here and the game's server settings are pointed at it.

		StartScene0();

		bool menu = EngineHost.RunUntil(() => SceneManager.GetActiveScene().buildIndex == 1 || EngineHost.QuitRequested, frameCap)
			&& SceneManager.GetActiveScene().buildIndex == 1;
		Console.WriteLine(menu
			? "Player: the menu scene is active after " + Time.frameCount + " frames."
			: "Player: the menu scene did not load within " + frameCap + " frames" + (EngineHost.QuitRequested ? " (the game quit)." : "."));
		return menu ? 0 : 1;
	}

	// Registers the scenes and creates scene 0, as Unity does when the player starts.
	public static void StartScene0()
	{
		EngineHost.RegisterScene(0, "Loader", BuildLoaderScene);
		EngineHost.RegisterScene(1, "Menu", BuildMenuScene);
		BuildLoaderScene();
	}

	// Scene 0 as the editor holds it: LoaderSelector with its three loaders as children. The fields
	// are set while the object is inactive, the way Unity deserializes a scene before Awake.
	public static void BuildLoaderScene()
	{
		var selectorObject = new GameObject("LoaderSelector");
		selectorObject.SetActive(false);
		LoaderSelector selector = selectorObject.AddComponent<LoaderSelector>();
		selector.androidLoader = NewLoader("AndroidLoader", selectorObject.transform);
		selector.pcLoader = NewLoader("PcLoader", selectorObject.transform);
		selector.webLoader = NewLoader("WebLoader", selectorObject.transform);
		selectorObject.SetActive(true);
	}

	static LoaderLogic NewLoader(string name, Transform parent)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent, false);
		var loader = go.AddComponent<LoaderLogic>();
		loader.loadingObject = new GameObject("Loading");
		loader.loadingObject.transform.SetParent(go.transform, false);
		return loader;
	}

	public static void BuildMenuScene()
	{
		// The menu scene's root component is created here.
	}
}

// The start: does Unity's part in a run. It starts the game-server stand-in and points the game's
// server settings at it, creates the loader scene's objects (scene 0), lets the game load the menu
// (scene 1, whose root starts the integration and sign-in) and runs frames until the menu is the
// active scene and the sign-in has had its answer.
using System;
using System.IO;
using System.Linq;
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

		using var server = new GameServer.GameServerStandIn();
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.BaseUrl);
		Environment.SetEnvironmentVariable("HOUSE_ADS_URL", server.BaseUrl + "houseads");
		Environment.SetEnvironmentVariable("LEVELS_URL", server.BaseUrl + "levels/editor/");
		Environment.SetEnvironmentVariable("LOGS_URL", server.BaseUrl + "logs");
		Console.WriteLine("Player: game server stand-in at " + server.BaseUrl);

		StartScene0();

		bool menu = RunFrames(() => SceneManager.GetActiveScene().buildIndex == 1 || EngineHost.QuitRequested, frameCap)
			&& SceneManager.GetActiveScene().buildIndex == 1;
		Console.WriteLine(menu
			? "Player: the menu scene is active after " + Time.frameCount + " frames."
			: "Player: the menu scene did not load within " + frameCap + " frames" + (EngineHost.QuitRequested ? " (the game quit)." : "."));
		if (!menu)
			return 1;
		// Signed in once a request of the game carries the session token the server gave.
		GameServer.GameServerStandIn.Received signed = null;
		RunFrames(() => (signed = server.Requests().FirstOrDefault(r => r.loginToken != null && server.AccountByToken(r.loginToken) != null)) != null, frameCap);
		Console.WriteLine(signed != null
			? "Player: signed in to the game server as " + server.AccountByToken(signed.loginToken).uid + "; session token " + signed.loginToken + " came back and " + signed.url + " carried it."
			: "Player: no session token from the game server within " + frameCap + " frames.");
		return signed != null ? 0 : 1;
	}

	// Frames with a little real time between them, so that HTTP answers arrive in the background.
	static bool RunFrames(Func<bool> done, int frameCap)
	{
		for (int i = 0; i < frameCap && !done(); i++)
		{
			EngineHost.Frame();
			System.Threading.Thread.Sleep(2);
		}
		return done();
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
		Console.WriteLine("Player: scene 1 (Menu) activates: its root MainMenuUi wakes.");
		new GameObject("MainMenu").AddComponent<MainMenuUi>();
	}
}

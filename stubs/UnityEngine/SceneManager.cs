// Stand-in for UnityEngine.SceneManagement.SceneManager and Scene: scenes by build index and name,
// whose content is what the host registered through EngineHost.RegisterScene.
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		internal const int DontDestroyOnLoadHandle = -1;
		readonly int handle;

		internal Scene(int handle) { this.handle = handle; }

		public int buildIndex { get { return handle == DontDestroyOnLoadHandle ? -1 : SceneManager.IndexOf(handle); } }
		public string name { get { return handle == DontDestroyOnLoadHandle ? "DontDestroyOnLoad" : SceneManager.ShortName(SceneManager.NameOf(buildIndex)); } }
		public string path { get { return handle == DontDestroyOnLoadHandle ? "" : SceneManager.PathOf(SceneManager.NameOf(buildIndex)); } }
		/// <summary>
		/// Only the active scene and the DontDestroyOnLoad scene count as loaded, and an additive
		/// load gets no handle of its own. In Unity, each additively loaded scene is a separate
		/// Scene that reports itself loaded.
		/// </summary>
		public bool isLoaded { get { return handle == DontDestroyOnLoadHandle || handle == SceneManager.activeHandle; } }
	}

	public enum LoadSceneMode { Single, Additive }

	public static class SceneManager
	{
		internal static int activeHandle = 1;
		static int lastHandle = 1;
		static readonly Dictionary<int, int> buildIndexOfHandle = new Dictionary<int, int> { { 1, 0 } };

		internal static int IndexOf(int handle) { return buildIndexOfHandle.TryGetValue(handle, out int i) ? i : -1; }
		internal static string NameOf(int buildIndex) { return EngineHost.scenes.TryGetValue(buildIndex, out var s) ? s.Key : ""; }

		// A scene registers by name ("Menu") or by path ("Assets/Scenes/Menu.unity"); loads find it by either.
		internal static string ShortName(string registered) { return System.IO.Path.GetFileNameWithoutExtension(registered); }
		internal static string PathOf(string registered) { return registered.Length == 0 || registered.Contains("/") ? registered : "Assets/" + registered + ".unity"; }

		internal static int Find(string name)
		{
			foreach (var s in EngineHost.scenes)
				if (s.Value.Key == name || ShortName(s.Value.Key) == name || PathOf(s.Value.Key) == name) return s.Key;
			return -1;
		}

		public static Scene GetActiveScene() { return new Scene(activeHandle); }

		// A plain load completes during the next frame.
		public static void LoadScene(int sceneBuildIndex) { AsyncOperation op = LoadSceneAsync(sceneBuildIndex); if (op != null) op.progress = 0.9f; }
		public static void LoadScene(string sceneName) { AsyncOperation op = LoadSceneAsync(sceneName); if (op != null) op.progress = 0.9f; }

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			int index = Find(sceneName);
			if (index < 0)
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			return LoadSceneAsync(index);
		}

		// An additive load builds the scene's content beside the loaded scenes; the active scene stays.
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			AsyncOperation op = LoadSceneAsync(sceneName);
			if (op != null) op.additive = mode == LoadSceneMode.Additive;
			return op;
		}

		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
		{
			if (!EngineHost.scenes.ContainsKey(sceneBuildIndex))
			{
				Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			var op = new AsyncOperation { sceneIndex = sceneBuildIndex };
			EngineHost.sceneLoads.Add(op);
			return op;
		}

		// Unless additive, unloads every object that is not kept and makes the scene active; then
		// builds its content.
		internal static void LoadNow(int buildIndex, bool additive = false)
		{
			if (!additive)
			{
				foreach (GameObject go in EngineHost.Roots())
					if (go.sceneHandle != Scene.DontDestroyOnLoadHandle) EngineHost.DestroyNow(go);
				buildIndexOfHandle.Remove(activeHandle);
				activeHandle = ++lastHandle;
				buildIndexOfHandle[activeHandle] = buildIndex;
			}
			if (EngineHost.scenes.TryGetValue(buildIndex, out var scene)) scene.Value?.Invoke();
		}

		internal static void ResetScenes()
		{
			buildIndexOfHandle.Clear();
			activeHandle = ++lastHandle;
			buildIndexOfHandle[activeHandle] = 0;
		}
	}
}

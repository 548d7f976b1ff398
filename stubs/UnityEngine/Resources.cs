// Stand-in for UnityEngine.Resources: assets of the "Resources" folder next to the binaries.
// Text and data files load as TextAsset; other assets (prefabs) are what the host registered.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
		static readonly string[] textExtensions = { ".txt", ".json", ".csv", ".xml", ".bytes", ".html", ".htm", ".yaml" };

		static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		// Not Unity API: makes an asset (a prefab GameObject, a texture) loadable by path. A
		// GameObject given here becomes an asset: it leaves the scene and runs no scripts.
		public static void Register(string path, Object asset)
		{
			if (asset is GameObject go) EngineHost.MakeAsset(go);
			registered[path] = asset;
		}

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (registered.TryGetValue(path, out Object asset) && asset != null && systemTypeInstance.IsInstanceOfType(asset)) return asset;
			if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
			foreach (string ext in textExtensions)
			{
				string file = Path.Combine(Folder, path + ext);
				if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
			}
			return null;
		}
	}
}

using System;
using System.IO;
using UnityEngine;

// Each test starts from an empty engine with its own PlayerPrefs folder.
public abstract class EngineTest : IDisposable
{
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	protected EngineTest()
	{
		Directory.CreateDirectory(dataPath);
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
		EngineHost.Reset();
		// The game's statics outlive a scene: a session, the progress and the services, an unfinished
		// scene load, open popups.
		Auth.currentAuth = null;
		Auth.loginData = null;
		The.progress = null;
		The.gameLogicAbstract = null;
		The.paymentService = null;
		OnlineSaves.initialized = false;
		typeof(ScenesLogic).GetField("loading", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
		IngamePopupGeneral.popups.Clear();
		// The back key acts once a frame, and each test counts frames from 0 again.
		typeof(IngamePopupGeneral).GetField("lastBackFrame", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, -1);
		Clear(typeof(Wealth), "incomeMap");
		Clear(typeof(Friends), "ourFriends");
		Friends.currentGifts.Clear();
		// The store stand-in's purchases (a fresh install owns nothing) and its old services' listeners.
		Unibiller.TestReset();
	}

	static void Clear(Type type, string field)
	{
		((System.Collections.IDictionary)type.GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();
	}

	// Runs frames until done, giving background work (HTTP answers) real time between frames.
	protected static bool RunFramesUntil(Func<bool> done, double seconds = 10)
	{
		DateTime end = DateTime.UtcNow.AddSeconds(seconds);
		while (!done())
		{
			if (DateTime.UtcNow > end) return false;
			EngineHost.Frame();
			System.Threading.Thread.Sleep(1);
		}
		return true;
	}

	// An object of the scene under a parent, holding one component.
	protected static C Child<C>(GameObject parent, string name) where C : Component
	{
		var go = new GameObject(name);
		if (parent != null)
			go.transform.SetParent(parent.transform, false);
		return go.AddComponent<C>();
	}

	// What the host's click on an object does.
	protected static void Click(Component c)
	{
		UICamera.Notify(c.gameObject, "OnClick", null);
	}

	// The popup's prefab as the scene's PopupManager holds it: a UIPanel on the root and the
	// widgets its fields bind.
	protected static T Prefab<T>(PopupManager manager) where T : IngamePopupGeneral
	{
		return (T)Prefab(manager, typeof(T));
	}

	protected static IngamePopupGeneral Prefab(PopupManager manager, Type type)
	{
		GameObject go = EngineHost.NewPrefab(type.Name);
		go.AddComponent<UIPanel>();
		var popup = (IngamePopupGeneral)go.AddComponent(type);
		manager.popups.Add(popup);
		manager.ManualAwake();
		return popup;
	}

	// The popup of that kind on screen, after its opening frames.
	protected static T Shown<T>() where T : IngamePopupGeneral
	{
		EngineHost.RunFrames(30);
		T popup = UnityEngine.Object.FindObjectOfType<T>();
		Xunit.Assert.True(popup != null && popup.IsActive(), typeof(T).Name + " not shown");
		return popup;
	}

	public virtual void Dispose()
	{
		EngineHost.Reset();
		try { Directory.Delete(dataPath, true); } catch (IOException) { }
	}
}

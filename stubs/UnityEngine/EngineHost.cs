// Not Unity API: the host's handle on the UnityEngine stand-in. The player and the tests drive the
// frame loop through it, register what a scene's load creates, and read whether the game quit.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static float FixedStep = 1f / 30f;
		public static bool QuitRequested;

		static readonly List<GameObject> roots = new List<GameObject>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
		internal static readonly SortedDictionary<int, KeyValuePair<string, Action>> scenes = new SortedDictionary<int, KeyValuePair<string, Action>>();
		internal static readonly List<AsyncOperation> sceneLoads = new List<AsyncOperation>();

		public static void RegisterScene(int index, string name, Action builder) { scenes[index] = new KeyValuePair<string, Action>(name, builder); }

		public static void RunFrames(int n) { for (int i = 0; i < n; i++) Frame(); }

		public static bool RunUntil(Func<bool> done, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (done()) return true;
				Frame();
			}
			return done();
		}

		public static void Frame()
		{
			// Frame itself sends no FixedUpdate message, which Unity's loop sends on each fixed
			// timestep.
			Time.Advance(FixedStep);
			AdvanceSceneLoads();
			foreach (MonoBehaviour b in Behaviours())
				if (!b.started && b.isActiveAndEnabled && b.awoken && !b.destroyed) RunStart(b);
			foreach (MonoBehaviour b in Behaviours())
			{
				if (b.destroyed || !b.isActiveAndEnabled || !b.awoken) continue;
				if (!b.started) RunStart(b);
				if (!b.destroyed && b.isActiveAndEnabled) Lifecycle.Message(b, "Update");
			}
			foreach (MonoBehaviour b in Behaviours()) if (!b.destroyed) b.RunInvocations();
			RunCoroutines();
			foreach (MonoBehaviour b in Behaviours())
				if (b.started && !b.destroyed && b.isActiveAndEnabled) Lifecycle.Message(b, "LateUpdate");
			foreach (var entry in pendingDestroy.ToArray())
			{
				if (entry.Value > Time.time) continue;
				pendingDestroy.Remove(entry);
				if (entry.Key) DestroyNow(entry.Key);
			}
		}

		public static void Reset()
		{
			foreach (GameObject go in roots.ToArray()) DestroyNow(go);
			roots.Clear();
			pendingDestroy.Clear();
			scenes.Clear();
			sceneLoads.Clear();
			Time.ResetClock();
			SceneManager.ResetScenes();
			Resources.registered.Clear();
			PlayerPrefs.Forget();
			Application.ForgetLogHandlers();
			global::Localization.Forget();
			Facebook.Unity.AccessToken.CurrentAccessToken = null;
			QuitRequested = false;
		}

		static void RunStart(MonoBehaviour b)
		{
			b.started = true;
			MethodInfo m = Lifecycle.FindMethod(b.GetType(), "Start", 0);
			if (m == null) return;
			if (typeof(System.Collections.IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				try { b.StartCoroutine((System.Collections.IEnumerator)m.Invoke(b, null)); }
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			}
			else Lifecycle.Call(b, m, null);
		}

		static void RunCoroutines()
		{
			foreach (MonoBehaviour b in Behaviours())
				foreach (Coroutine co in b.coroutines.ToArray())
					if (!b.destroyed && co.Ready()) co.Step();
		}

		static void AdvanceSceneLoads()
		{
			if (sceneLoads.Count == 0) return;
			AsyncOperation op = sceneLoads[0];
			// Only the head of the queue advances, by 0.3 a frame up to 0.9 (0, 0.3, 0.6, then
			// 0.9, as Min trims the float sum), where Unity's progress follows real loading; it
			// waits at 0.9 while allowSceneActivation is false, as in Unity, and on the first
			// frame that allows it the scene is built and isDone set, so later loads start only
			// after that.
			if (op.progress < 0.9f) op.progress = Mathf.Min(0.9f, op.progress + 0.3f);
			else if (op.allowSceneActivation)
			{
				sceneLoads.RemoveAt(0);
				SceneManager.LoadNow(op.sceneIndex, op.additive);
				op.progress = 1f;
				op.isDone = true;
			}
		}

		internal static List<MonoBehaviour> Behaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject go in SceneObjects())
				foreach (Component c in go.components)
					if (c is MonoBehaviour b) list.Add(b);
			return list;
		}

		// Every object of the loaded scenes, roots in order, each followed by its subtree.
		internal static List<GameObject> SceneObjects()
		{
			var list = new List<GameObject>();
			foreach (GameObject root in roots)
				foreach (GameObject go in root.Subtree(true)) list.Add(go);
			return list;
		}

		internal static IEnumerable<GameObject> Roots() { return roots.ToArray(); }
		internal static void Register(GameObject go) { roots.Add(go); }
		internal static void Root(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }
		internal static void Unroot(GameObject go) { roots.Remove(go); }

		internal static List<Transform> RootTransforms(int sceneHandle)
		{
			var list = new List<Transform>();
			foreach (GameObject go in roots) if (go.sceneHandle == sceneHandle) list.Add(go.transform);
			return list;
		}

		internal static void MoveRoot(GameObject go, int index)
		{
			List<Transform> same = RootTransforms(go.sceneHandle);
			same.Remove(go.transform);
			roots.Remove(go);
			if (index >= same.Count) { roots.Add(go); return; }
			roots.Insert(roots.IndexOf(same[Math.Max(0, index)].owner), go);
		}

		// A prefab: an asset GameObject outside the scenes, whose scripts run only in its clones.
		public static GameObject NewPrefab(string name) { return new GameObject(name, true); }

		internal static void MakeAsset(GameObject go)
		{
			if (go.isAsset) return;
			bool wasActive = go.activeInHierarchy;
			go.transform.parent = null;
			roots.Remove(go);
			go.isAsset = true;
			HierarchyActivityChanged(go, wasActive);
		}

		internal static void ScheduleDestroy(Object obj, float due) { pendingDestroy.Add(new KeyValuePair<Object, float>(obj, due)); }

		internal static void HierarchyActivityChanged(GameObject go, bool wasActive)
		{
			bool now = go.activeInHierarchy;
			if (now == wasActive) return;
			if (now)
			{
				foreach (GameObject g in go.Subtree(false))
					foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour b && g.activeInHierarchy) Lifecycle.Activate(b);
			}
			else
			{
				foreach (GameObject g in go.Subtree(true))
					foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour b) Lifecycle.Deactivate(b, true);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				var tree = new List<GameObject>(go.Subtree(true));
				foreach (GameObject g in tree)
					foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour b) Lifecycle.Deactivate(b, true);
				foreach (GameObject g in tree)
					foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour b && b.awoken && !b.destroyed) Lifecycle.Message(b, "OnDestroy");
				Transform t = go.transform;
				if (t.parentTransform != null) t.parentTransform.children.Remove(t);
				else roots.Remove(go);
				foreach (GameObject g in tree)
				{
					foreach (Component c in g.components) Discard(c);
					g.destroyed = true;
				}
			}
			else if (obj is Transform)
				Debug.LogError("Destroying the transform component is not allowed: destroy the GameObject instead.");
			else if (obj is Component c)
			{
				if (c is MonoBehaviour b)
				{
					Lifecycle.Deactivate(b, true);
					if (b.awoken) Lifecycle.Message(b, "OnDestroy");
				}
				c.owner?.components.Remove(c);
				Discard(c);
			}
			else obj.destroyed = true;
		}

		static void Discard(Component c)
		{
			c.destroyed = true;
			if (c is MonoBehaviour b)
			{
				b.StopAllCoroutines();
				b.invocations.Clear();
			}
		}
	}
}

// Stand-in for UnityEngine.GameObject: a node of the scene that holds components.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform transformComponent;
		internal bool activeFlag = true;
		internal bool isAsset;
		internal int sceneHandle;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components) AddComponent(t);
		}

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			isAsset = asset;
			transformComponent = new Transform();
			Attach(transformComponent);
			if (!asset) { sceneHandle = SceneManager.activeHandle; EngineHost.Register(this); }
		}

		public Transform transform { get { return transformComponent; } }
		public GameObject gameObject { get { return this; } }
		public int layer { get; set; }
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// An undefined tag simply compares false in this stub, unlike Unity, which reports an
		/// error when asked to compare against a tag that is not defined in the tag manager.
		/// </summary>
		public bool CompareTag(string tag) { return this.tag == tag; }

		public bool activeSelf { get { return activeFlag; } }
		public bool activeInHierarchy
		{
			get
			{
				if (destroyed) return false;
				for (Transform t = transformComponent; t != null; t = t.parentTransform)
					if (!t.owner.activeFlag || t.owner.isAsset) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (activeFlag == value || destroyed) return;
			bool before = activeInHierarchy;
			activeFlag = value;
			EngineHost.HierarchyActivityChanged(this, before);
		}

		internal void Attach(Component c)
		{
			c.owner = this;
			components.Add(c);
		}

		internal void SetSceneRecursive(int handle)
		{
			sceneHandle = handle;
			foreach (Transform child in transformComponent.children) child.owner.SetSceneRecursive(handle);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType)
		{
			if (destroyed) return null;
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (r.m_Type0 != null && !r.m_Type0.IsAbstract && GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			if (typeof(Transform).IsAssignableFrom(componentType) && componentType.IsInstanceOfType(transformComponent)) return transformComponent;
			var c = (Component)Activator.CreateInstance(componentType, true);
			if (c is Transform t)
			{
				// A RectTransform takes the place of the plain Transform, keeping its place in the tree.
				transformComponent.HandOver(t);
				components[components.IndexOf(transformComponent)] = t;
				t.owner = this;
				transformComponent.destroyed = true;
				transformComponent = t;
				return t;
			}
			Attach(c);
			if (c is MonoBehaviour mb) Lifecycle.Activate(mb);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T t && !c.destroyed) return t;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (Component c in components)
				if (c is T t && !c.destroyed) list.Add(t);
			return list.ToArray();
		}

		// Depth first, this object first.
		internal IEnumerable<GameObject> Subtree(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (Transform child in transformComponent.children.ToArray())
				foreach (GameObject go in child.owner.Subtree(includeInactive))
					yield return go;
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			foreach (GameObject go in Subtree(includeInactive))
			{
				T t = go.GetComponent<T>();
				if (t != null) return t;
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			foreach (GameObject go in Subtree(includeInactive))
				list.AddRange(go.GetComponents<T>());
			return list.ToArray();
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transformComponent; t != null; t = t.parentTransform)
			{
				if (!t.owner.activeInHierarchy) continue;
				T found = t.owner.GetComponent<T>();
				if (found != null) return found;
			}
			return default(T);
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in EngineHost.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (name.Contains("/") ? go.PathMatches(name.TrimStart('/'), name.StartsWith("/")) : go.name == name) return go;
			}
			return null;
		}

		bool PathMatches(string path, bool fromRoot)
		{
			int cut = path.LastIndexOf('/');
			if (cut < 0) return name == path && (!fromRoot || transformComponent.parentTransform == null);
			return name == path.Substring(cut + 1) && transformComponent.parentTransform != null
				&& transformComponent.parentTransform.owner.PathMatches(path.Substring(0, cut), fromRoot);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool received = false;
			foreach (GameObject go in Subtree(false)) received |= go.Deliver(methodName, parameter);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		// Calls the method on every script of this object that has it (the argument is passed when it
		// takes one). An inactive object receives no messages.
		bool Deliver(string methodName, object value)
		{
			bool received = false;
			if (!activeInHierarchy) return false;
			foreach (Component c in components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || c.destroyed) continue;
				MethodInfo one = Lifecycle.FindMethod(c.GetType(), methodName, 1), none = Lifecycle.FindMethod(c.GetType(), methodName, 0);
				MethodInfo m = value != null ? one ?? none : none ?? one;
				if (m == null) continue;
				received = true;
				Lifecycle.Call(mb, m, m.GetParameters().Length == 1 ? new[] { value } : null);
			}
			return received;
		}
	}
}

// Stands in for NGUI's NGUITools: child creation, activation, destruction, sounds and widget
// colliders.
using UnityEngine;

public static class NGUITools
{
	static AudioSource mSource;

	// A copy of the prefab (or a new empty object) placed under parent with a reset local transform.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = prefab != null ? Object.Instantiate(prefab) : new GameObject();
		if (prefab != null) go.name = prefab.name;
		if (parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static GameObject AddChild(GameObject parent) { return AddChild(parent, null); }

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}

	public static void SetActiveSelf(GameObject go, bool state)
	{
		if (go != null && go.activeSelf != state) go.SetActive(state);
	}

	// Each direct child of go is made active or inactive; go itself keeps its state.
	public static void SetActiveChildren(GameObject go, bool state)
	{
		if (go == null) return;
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; i++) t.GetChild(i).gameObject.SetActive(state);
	}

	// An object leaves its parent at once, so layouts stop counting it before it is gone.
	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}

	public static void DestroyImmediate(Object obj)
	{
		if (obj != null) Object.DestroyImmediate(obj);
	}

	public static AudioSource PlaySound(AudioClip clip)
	{
		if (clip == null) return null;
		if (mSource == null)
		{
			GameObject go = new GameObject("_NGUISound");
			Object.DontDestroyOnLoad(go);
			mSource = go.AddComponent<AudioSource>();
		}
		mSource.clip = clip;
		mSource.Play();
		return mSource;
	}

	// Marks an asset changed for the editor; there is no editor here.
	public static void SetDirty(Object obj) { }

	// Sizes the object's box collider to its widget.
	public static void UpdateWidgetCollider(GameObject go)
	{
		if (go == null) return;
		BoxCollider box = go.GetComponent<BoxCollider>();
		UIWidget w = go.GetComponent<UIWidget>();
		if (box == null || w == null) return;
		Vector2 po = NGUIMath.GetPivotOffset(w.pivot);
		box.center = new Vector3((0.5f - po.x) * w.width, (0.5f - po.y) * w.height, 0f);
		box.size = new Vector3(w.width, w.height, 0f);
	}
}

// Stands in for NGUI's UICamera: the event system of the interface. Notify sends an event
// (OnClick, OnPress, ...) to the scripts of an object, which is how the host clicks; the selected
// object and the screen-resize hook are kept here.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public delegate void OnScreenResize();
	public static OnScreenResize onScreenResize;

	static GameObject mSelected;
	int mWidth, mHeight;

	// The object that has the focus; a change tells the old one OnSelect(false), the new one OnSelect(true).
	public static GameObject selectedObject
	{
		get { return mSelected; }
		set
		{
			if (mSelected == value) return;
			GameObject before = mSelected;
			mSelected = value;
			Notify(before, "OnSelect", false);
			Notify(value, "OnSelect", true);
		}
	}

	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy)
			go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	// True when an enabled widget with an enabled collider lies under the screen point (the root
	// shows activeHeight units over the screen's height, centred).
	public static bool Raycast(Vector3 inPos)
	{
		UIRoot root = Object.FindObjectOfType<UIRoot>();
		float k = UIRoot.UnitsPerPixel(root);
		Vector3 p = new Vector3((inPos.x - Screen.width * 0.5f) * k, (inPos.y - Screen.height * 0.5f) * k, 0f);
		if (root != null) p = root.transform.TransformPoint(p);
		foreach (UIWidget w in Object.FindObjectsOfType<UIWidget>())
		{
			Collider c = w.GetComponent<Collider>();
			if (!w.enabled || c == null || !c.enabled) continue;
			Vector3 local = w.transform.InverseTransformPoint(p);
			Rect r = UIRect.LocalRect(w.transform);
			if (local.x >= r.xMin && local.x <= r.xMax && local.y >= r.yMin && local.y <= r.yMax) return true;
		}
		return false;
	}

	void Start()
	{
		mWidth = Screen.width;
		mHeight = Screen.height;
	}

	void Update()
	{
		if (mWidth == Screen.width && mHeight == Screen.height) return;
		mWidth = Screen.width;
		mHeight = Screen.height;
		if (onScreenResize != null) onScreenResize();
	}
}

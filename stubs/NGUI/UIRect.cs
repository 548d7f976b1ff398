// Stands in for NGUI's UIRect: the base of widgets and panels, with alpha and the four anchors
// that pin a widget's edges to another object's rectangle.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	[System.Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;

		public AnchorPoint() { }
		public AnchorPoint(float relative) { this.relative = relative; }

		public void Set(float relative, float absolute)
		{
			this.relative = relative;
			this.absolute = Mathf.FloorToInt(absolute + 0.5f);
		}
	}

	public AnchorPoint leftAnchor = new AnchorPoint(0f);
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	public abstract float alpha { get; set; }

	public bool isAnchored
	{
		get { return leftAnchor.target || rightAnchor.target || bottomAnchor.target || topAnchor.target; }
	}

	// Pins all four edges to the object's rectangle (each anchor's Set says where).
	public void SetAnchor(GameObject go)
	{
		Transform t = go != null ? go.transform : null;
		leftAnchor.target = rightAnchor.target = bottomAnchor.target = topAnchor.target = t;
	}

	public void UpdateAnchors()
	{
		if (isAnchored) OnAnchor();
	}

	public void ResetAndUpdateAnchors() { UpdateAnchors(); }

	protected virtual void OnAnchor() { }

	// Anchored edges follow their targets every frame.
	void Update() { UpdateAnchors(); }

	// The rectangle of an object in its own space: a widget's own, else the screen's, centred.
	internal static Rect LocalRect(Transform t)
	{
		UIWidget w = t.GetComponent<UIWidget>();
		float k = UIRoot.UnitsPerPixel(t);
		if (w == null) return new Rect(-Screen.width * 0.5f * k, -Screen.height * 0.5f * k, Screen.width * k, Screen.height * k);
		Vector2 po = NGUIMath.GetPivotOffset(w.pivot);
		return new Rect(-po.x * w.width, -po.y * w.height, w.width, w.height);
	}

	// Where the anchor puts an edge, in the space of this object's parent.
	protected float AnchorSide(AnchorPoint a, bool horizontal, float current)
	{
		if (a.target == null) return current;
		Rect r = LocalRect(a.target);
		Vector3 min = ToParentSpace(a.target, new Vector3(r.xMin, r.yMin, 0f));
		Vector3 max = ToParentSpace(a.target, new Vector3(r.xMax, r.yMax, 0f));
		return (horizontal ? Mathf.Lerp(min.x, max.x, a.relative) : Mathf.Lerp(min.y, max.y, a.relative)) + a.absolute;
	}

	Vector3 ToParentSpace(Transform from, Vector3 p)
	{
		Vector3 world = from.TransformPoint(p);
		Transform parent = transform.parent;
		return parent != null ? parent.InverseTransformPoint(world) : world;
	}
}

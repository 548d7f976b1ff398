// Stands in for NGUI's UIGrid: lays its (active) children out in cells of cellWidth x cellHeight,
// maxPerLine to a line, placed around the pivot. Reposition lays out now; repositionNow (set by the
// project's ForceReposition too) lays out again on the next frame. onReposition runs after each layout.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical }
	public delegate void OnReposition();

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool animateSmoothly;
	public bool hideInactive = true;
	public bool repositionNow;
	public OnReposition onReposition;

	void Start() { Reposition(); }

	void Update()
	{
		if (repositionNow) Reposition();
	}

	public void ForceReposition()
	{
		Reposition();
		repositionNow = true;
	}

	// The children that take part, in layout order.
	internal static List<Transform> GetChildList(Transform parent, bool hideInactive, Sorting sorting)
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < parent.childCount; ++i)
		{
			Transform t = parent.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		}
		if (sorting == Sorting.Alphabetic) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		else if (sorting == Sorting.Horizontal) list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
		else if (sorting == Sorting.Vertical) list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
		return list;
	}

	public void Reposition()
	{
		repositionNow = false;
		List<Transform> list = GetChildList(transform, hideInactive, sorting);
		int lines = 0, maxAlong = 0;
		for (int i = 0; i < list.Count; ++i)
		{
			int along = maxPerLine > 0 ? i % maxPerLine : i, line = maxPerLine > 0 ? i / maxPerLine : 0;
			maxAlong = Mathf.Max(maxAlong, along);
			lines = Mathf.Max(lines, line);
		}
		int cols = arrangement == Arrangement.Horizontal ? maxAlong : lines;
		int rows = arrangement == Arrangement.Horizontal ? lines : maxAlong;
		Vector2 po = NGUIMath.GetPivotOffset(pivot);
		float fx = Mathf.Lerp(0f, cols * cellWidth, po.x), fy = Mathf.Lerp(-rows * cellHeight, 0f, po.y);
		for (int i = 0; i < list.Count; ++i)
		{
			int along = maxPerLine > 0 ? i % maxPerLine : i, line = maxPerLine > 0 ? i / maxPerLine : 0;
			int x = arrangement == Arrangement.Horizontal ? along : line, y = arrangement == Arrangement.Horizontal ? line : along;
			Transform t = list[i];
			Vector3 pos = new Vector3(x * cellWidth - fx, -y * cellHeight - fy, t.localPosition.z);
			if (animateSmoothly && Application.isPlaying) TweenPosition.Begin(t.gameObject, 0.15f, pos);
			else t.localPosition = pos;
		}
		if (onReposition != null) onReposition();
	}
}

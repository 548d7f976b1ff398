// Stands in for NGUI's UITable: lays its (active) children out in columns, each cell as large as
// the widest child of its column and the tallest of its row, plus padding, growing downwards.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
	public delegate void OnReposition();

	public int columns;
	public Vector2 padding = Vector2.zero;
	public UIGrid.Sorting sorting = UIGrid.Sorting.None;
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

	// A child's rectangle relative to its position: its widget's (or the first one under it).
	static Rect Bounds(Transform t)
	{
		UIWidget w = t.GetComponentInChildren<UIWidget>();
		if (w == null) return new Rect(0f, 0f, 0f, 0f);
		Vector2 po = NGUIMath.GetPivotOffset(w.pivot);
		Vector3 at = w.transform == t ? Vector3.zero : t.InverseTransformPoint(w.transform.position);
		return new Rect(at.x - po.x * w.width, at.y - po.y * w.height, w.width, w.height);
	}

	public void Reposition()
	{
		repositionNow = false;
		List<Transform> list = UIGrid.GetChildList(transform, hideInactive, sorting);
		int cols = columns > 0 ? columns : Mathf.Max(1, list.Count);
		int rowCount = (list.Count + cols - 1) / cols;
		float[] colWidth = new float[cols], rowHeight = new float[rowCount];
		Rect[] bounds = new Rect[list.Count];
		for (int i = 0; i < list.Count; ++i)
		{
			bounds[i] = Bounds(list[i]);
			colWidth[i % cols] = Mathf.Max(colWidth[i % cols], bounds[i].width);
			rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], bounds[i].height);
		}
		float y = 0f;
		for (int r = 0, i = 0; r < rowCount; ++r)
		{
			float x = 0f;
			for (int c = 0; c < cols && i < list.Count; ++c, ++i)
			{
				Transform t = list[i];
				t.localPosition = new Vector3(x + padding.x - bounds[i].xMin, y - padding.y - bounds[i].yMax, t.localPosition.z);
				x += colWidth[c] + padding.x * 2f;
			}
			y -= rowHeight[r] + padding.y * 2f;
		}
		if (onReposition != null) onReposition();
	}
}

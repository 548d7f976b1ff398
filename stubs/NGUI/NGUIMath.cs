// Stands in for NGUI's NGUIMath: pivot offsets (0..1 from the left and the bottom).
using UnityEngine;

public static class NGUIMath
{
	public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
	{
		Vector2 v = Vector2.zero;
		if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom) v.x = 0.5f;
		else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight) v.x = 1f;
		if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right) v.y = 0.5f;
		else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight) v.y = 1f;
		return v;
	}

	// The pivot whose third the offset falls in, on each axis.
	public static UIWidget.Pivot GetPivot(Vector2 offset)
	{
		int col = offset.x < 1f / 3f ? 0 : (offset.x > 2f / 3f ? 2 : 1);
		int row = offset.y > 2f / 3f ? 0 : (offset.y < 1f / 3f ? 2 : 1);
		return (UIWidget.Pivot)(row * 3 + col);
	}
}

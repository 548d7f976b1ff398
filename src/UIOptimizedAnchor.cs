using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An anchor that updates only when the screen size changes (ScreenManager calls OnResize), not
/// every frame: it places its object at a pivot point of the UI root, plus an offset.
/// </summary>
public class UIOptimizedAnchor : MonoBehaviour
{
	private static readonly List<UIOptimizedAnchor> anchors = new List<UIOptimizedAnchor>();

	public UIWidget.Pivot side = UIWidget.Pivot.Center;
	public Vector2 pixelOffset;

	void OnEnable()
	{
		anchors.Add(this);
		UpdateAnchor();
	}

	void OnDisable()
	{
		anchors.Remove(this);
	}

	public static void OnResize()
	{
		foreach (UIOptimizedAnchor anchor in anchors.ToArray())
		{
			anchor.UpdateAnchor();
		}
	}

	/// <summary>
	/// The root is centred on 0, so Center gives the offset itself and TopLeft gives (-w/2, h/2).
	/// </summary>
	private void UpdateAnchor()
	{
		Vector2 pivot = NGUIMath.GetPivotOffset(side);
		float x = (pivot.x - 0.5f) * GuiBase.GetUIRootWidth() + pixelOffset.x;
		float y = (pivot.y - 0.5f) * GuiBase.GetUIRootHeight() + pixelOffset.y;
		transform.localPosition = new Vector3(x, y, transform.localPosition.z);
	}
}

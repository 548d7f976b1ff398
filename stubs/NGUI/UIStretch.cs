// Stands in for NGUI's UIStretch: sizes the object's widget to the screen on the chosen axes (in
// the units of the UI root).
using UnityEngine;

public class UIStretch : MonoBehaviour
{
	public enum Style { None, Horizontal, Vertical, Both }

	public Style style = Style.None;

	void Update()
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w == null || style == Style.None) return;
		float k = UIRoot.UnitsPerPixel(this);
		if (style != Style.Vertical) w.width = Mathf.RoundToInt(Screen.width * k);
		if (style != Style.Horizontal) w.height = Mathf.RoundToInt(Screen.height * k);
	}
}

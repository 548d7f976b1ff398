// Stands in for NGUI's UIRoot: the top of the interface, with the virtual screen size it scales to.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public int manualWidth = 1280;
	public int manualHeight = 720;

	// The height of the virtual screen, in the root's units.
	public int activeHeight { get { return manualHeight; } }

	// Root units per screen pixel under the root (or the first root) that holds the object.
	internal static float UnitsPerPixel(Component c)
	{
		UIRoot root = c != null ? c.GetComponentInParent<UIRoot>() : null;
		if (root == null) root = FindObjectOfType<UIRoot>();
		return root != null && Screen.height > 0 ? (float)root.activeHeight / Screen.height : 1f;
	}
}

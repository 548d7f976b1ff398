using UnityEngine;

/// <summary>
/// The main window of a popup. When the popup's side panel is shown, the main window moves half
/// the side panel's size away from it, so the two sit side by side in the middle.
/// </summary>
public class MainPanel : MonoBehaviour
{
	/// <summary>
	/// The content is a child of this panel, so the popup's own show and hide movement of the panel
	/// itself is not disturbed.
	/// </summary>
	public Transform content;

	public void Sync(SidePanel sidePanel)
	{
		Vector3 offset = Vector3.zero;
		if (sidePanel != null && sidePanel.shown)
		{
			// GetStartPosition points from the panel's place towards its edge.
			offset = -sidePanel.GetStartPosition().normalized * sidePanel.size * 0.5f;
		}
		Transform target = content != null ? content : transform;
		target.localPosition = new Vector3(offset.x, offset.y, target.localPosition.z);
	}
}

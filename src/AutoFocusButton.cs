using UnityEngine;

/// <summary>
/// Marks the button that keyboard and gamepad navigation selects first. Set puts the mark on a
/// button and selects it; RemoveAutofocus takes the mark away again.
/// </summary>
public class AutoFocusButton : MonoBehaviour
{
	/// <summary>
	/// Returns null for a null button, so callers can pass a missing button as it is.
	/// </summary>
	public static AutoFocusButton Set(GameObject btn)
	{
		if (btn == null)
		{
			return null;
		}
		AutoFocusButton autoFocus = btn.GetComponent<AutoFocusButton>();
		if (autoFocus == null)
		{
			autoFocus = btn.AddComponent<AutoFocusButton>();
		}
		UICamera.selectedObject = btn;
		return autoFocus;
	}

	public void RemoveAutofocus()
	{
		if (UICamera.selectedObject == gameObject)
		{
			UICamera.selectedObject = null;
		}
		Destroy(this);
	}
}

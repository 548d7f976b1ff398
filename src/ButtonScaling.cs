using UnityEngine;

/// <summary>
/// Wrappers that let a button scale around its own centre, and the running delay that staggers
/// the buttons' appear animation (reset whenever a popup opens).
/// </summary>
public static class ButtonScaling
{
	public const float DelayStep = 0.05f;
	private static float delay;

	/// <summary>
	/// Puts a new parent named parentName between the button and its old parent, at the button's
	/// place; the button sits at the wrapper's origin with unit scale.
	/// </summary>
	public static void CreateParent(Transform transform, string parentName)
	{
		GameObject parent = new GameObject(parentName);
		parent.layer = transform.gameObject.layer;
		parent.transform.parent = transform.parent;
		parent.transform.localPosition = transform.localPosition;
		parent.transform.localRotation = transform.localRotation;
		parent.transform.localScale = transform.localScale;
		transform.parent = parent.transform;
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;
	}

	public static void ResetDelay()
	{
		delay = 0;
	}

	/// <summary>
	/// The delay for the next appearing button: 0, then 0.05, 0.1 ... until the next reset.
	/// </summary>
	internal static float NextDelay()
	{
		float current = delay;
		delay += DelayStep;
		return current;
	}
}

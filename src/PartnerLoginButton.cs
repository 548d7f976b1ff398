using UnityEngine;

/// <summary>
/// A login button for one partner; LoginButtons wires its click to sign in with that partner.
/// </summary>
public class PartnerLoginButton : MonoBehaviour
{
	public PartnerKind partner;
	public UIButton button;

	/// <summary>
	/// Finds the button on the same object when none was set.
	/// </summary>
	public void ManualAwake()
	{
		if (button == null)
		{
			button = GetComponent<UIButton>();
		}
	}
}

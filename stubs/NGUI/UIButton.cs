// Stands in for NGUI's UIButton: a click on the object runs its onClick list while the button is
// enabled.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	public string normalSprite;

	// Enabled with its collider (if it has one) enabled; setting it switches both.
	public bool isEnabled
	{
		get
		{
			Collider c = GetComponent<Collider>();
			return enabled && (c == null || c.enabled);
		}
		set
		{
			Collider c = GetComponent<Collider>();
			if (c != null) c.enabled = value;
			enabled = value;
		}
	}

	void OnClick()
	{
		if (!isEnabled) return;
		UIButton before = current;
		current = this;
		EventDelegate.Execute(onClick);
		current = before;
	}
}

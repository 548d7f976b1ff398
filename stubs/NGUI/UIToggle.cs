// Stands in for NGUI's UIToggle: a checkbox or (with a group) a radio button. A click flips it;
// each change shows or hides activeSprite and runs onChange with UIToggle.current set.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	public static UIToggle current;
	static readonly List<UIToggle> list = new List<UIToggle>();

	public int group;
	public bool startsActive;
	public UIWidget activeSprite;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool? mState;

	// A radio button in a group stays on until another one of its group is chosen.
	public bool value
	{
		get { return mState ?? startsActive; }
		set { if (group == 0 || value) Set(value); }
	}

	void OnEnable() { if (!list.Contains(this)) list.Add(this); }
	void OnDisable() { list.Remove(this); }

	void OnClick()
	{
		if (enabled) value = !value;
	}

	void Set(bool state)
	{
		if (state == value && mState.HasValue) return;
		mState = state;
		if (state && group != 0)
			foreach (UIToggle other in list.ToArray())
				if (other != this && other.group == group && other.value) other.Set(false);
		if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
		UIToggle before = current;
		current = this;
		EventDelegate.Execute(onChange);
		current = before;
	}
}

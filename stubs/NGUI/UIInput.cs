// Stands in for NGUI's UIInput: a text field; a change of its text runs onChange and Submit runs
// onSubmit, each with UIInput.current set.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public static UIInput current;

	public List<EventDelegate> onChange = new List<EventDelegate>();
	public List<EventDelegate> onSubmit = new List<EventDelegate>();

	[SerializeField] string mValue = "";

	public string value
	{
		get { return mValue; }
		set
		{
			value = value ?? "";
			if (mValue == value) return;
			mValue = value;
			Run(onChange);
		}
	}

	public void Submit() { Run(onSubmit); }

	void Run(List<EventDelegate> list)
	{
		UIInput before = current;
		current = this;
		EventDelegate.Execute(list);
		current = before;
	}
}

// Stands in for NGUI's EventDelegate: a callback kept in a list (onClick, onChange, onFinished ...),
// with the project's one-shot form of Set and a form that wires a uGUI button's click.
using System;
using System.Collections.Generic;

// Serializable as in NGUI, so that a prefab's copy calls the copy's own components.
[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	Callback mCallback;
	public bool oneShot;

	public EventDelegate(Callback call) { mCallback = call; }

	public bool Execute()
	{
		if (mCallback == null) return false;
		mCallback();
		return true;
	}

	// Runs every delegate of the list in order; one-shot delegates leave the list once they ran.
	// A callback may change the list while it runs.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del != null)
			{
				del.Execute();
				if (i >= list.Count) break;
				if (list[i] != del) continue;
				if (del.oneShot)
				{
					list.RemoveAt(i);
					continue;
				}
			}
			++i;
		}
	}

	// Replaces whatever the list held with the one callback.
	public static EventDelegate Set(List<EventDelegate> list, Callback callback, bool oneShot = false)
	{
		if (list == null) return null;
		list.Clear();
		EventDelegate del = new EventDelegate(callback) { oneShot = oneShot };
		list.Add(del);
		return del;
	}

	// The uGUI form: the button's click runs only this callback.
	public static void Set(UnityEngine.UI.Button.ButtonClickedEvent clickEvent, Action callback)
	{
		if (clickEvent == null) return;
		clickEvent.RemoveAllListeners();
		clickEvent.AddListener(() => callback());
	}

	// Appends the callback unless the list already holds it.
	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot = false)
	{
		if (list == null) return null;
		foreach (EventDelegate d in list)
			if (d != null && d.mCallback == callback) return d;
		EventDelegate del = new EventDelegate(callback) { oneShot = oneShot };
		list.Add(del);
		return del;
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		return list.RemoveAll(d => d != null && d.mCallback == callback) > 0;
	}
}

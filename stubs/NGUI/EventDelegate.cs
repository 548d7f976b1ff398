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

	// Runs, in order, the delegates the list held when the call began; one-shot delegates leave the
	// list once they ran. A callback may change the list while it runs: a delegate it removed does
	// not run, and one it added (or set in place of its own) waits for the next call.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate del in list.ToArray())
		{
			if (del == null || !list.Contains(del)) continue;
			del.Execute();
			if (del.oneShot) list.Remove(del);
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

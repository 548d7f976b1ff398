using System;
using UnityEngine;

/// <summary>
/// Counts down in real time and shows the remaining time as hh:mm:ss in its label. At zero it
/// runs action. Every syncInterval seconds, and when the application comes back from a pause, it
/// runs the sync action, which is expected to set the timer again from the authoritative time.
/// </summary>
public class CountDown : MonoBehaviour
{
	public UILabel label;
	public Action action;
	/// <summary>
	/// The end of the countdown on the realtimeSinceStartup clock.
	/// </summary>
	internal float myTimer;

	private Action syncAction;
	private int syncInterval = 60;
	private float nextSync;
	private bool hideOnEnd;
	private bool running;

	/// <summary>
	/// syncInterval 0 keeps the current interval (60 s by default). onEnd, when given, replaces
	/// action.
	/// </summary>
	public void SetTimer(float newDuration, int newSyncInterval, bool newHideOnEnd, Action onEnd)
	{
		if (newSyncInterval > 0)
		{
			syncInterval = newSyncInterval;
		}
		hideOnEnd = newHideOnEnd;
		if (onEnd != null)
		{
			action = onEnd;
		}
		myTimer = Time.realtimeSinceStartup + newDuration;
		nextSync = Time.realtimeSinceStartup + syncInterval;
		running = true;
		UpdateLabel();
	}

	public void SetTimer(long seconds)
	{
		SetTimer(seconds, 0, false, null);
	}

	public void SetSyncAction(Action reSyncTimer)
	{
		syncAction = reSyncTimer;
	}

	public float GetRemainingSeconds()
	{
		return Mathf.Max(0f, myTimer - Time.realtimeSinceStartup);
	}

	void Update()
	{
		if (!running)
		{
			return;
		}
		UpdateLabel();
		if (GetRemainingSeconds() <= 0f)
		{
			running = false;
			if (hideOnEnd)
			{
				NGUITools.SetActiveSelf(gameObject, false);
			}
			if (action != null)
			{
				action();
			}
		}
		else if (syncAction != null && Time.realtimeSinceStartup >= nextSync)
		{
			nextSync = Time.realtimeSinceStartup + syncInterval;
			syncAction();
		}
	}

	void OnApplicationPause(bool paused)
	{
		if (!paused && syncAction != null)
		{
			syncAction();
		}
	}

	/// <summary>
	/// 3725 seconds show as 01:02:05; a day or more adds the days in front: 1:00:00:05.
	/// </summary>
	private void UpdateLabel()
	{
		if (label == null)
		{
			label = GetComponent<UILabel>();
		}
		if (label != null)
		{
			TimeSpan left = TimeSpan.FromSeconds(Mathf.Ceil(GetRemainingSeconds()));
			string days = left.Days > 0 ? left.Days + ":" : string.Empty;
			label.text = days + string.Format("{0:00}:{1:00}:{2:00}", left.Hours, left.Minutes, left.Seconds);
		}
	}
}

using UnityEngine;

/// <summary>
/// A countdown in real time since startup, unaffected by the time scale.
/// </summary>
public class RealTimer
{
	private readonly float end;

	public RealTimer(float seconds)
	{
		end = Time.realtimeSinceStartup + seconds;
	}

	/// <summary>
	/// Seconds left, never below zero.
	/// </summary>
	public float Left()
	{
		return Mathf.Max(0f, end - Time.realtimeSinceStartup);
	}

	public bool IsEnded()
	{
		return Time.realtimeSinceStartup >= end;
	}
}

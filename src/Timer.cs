using UnityEngine;

/// <summary>
/// Counts down a number of seconds of game time (Time.time), so it follows Time.timeScale.
/// </summary>
public class Timer
{
	private readonly float endTime;

	public Timer(float seconds)
	{
		endTime = Time.time + seconds;
	}

	public bool IsEnded()
	{
		return Time.time >= endTime;
	}
}

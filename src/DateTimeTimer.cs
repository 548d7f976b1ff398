using System;

/// <summary>
/// A countdown on the wall clock, so it also runs while the game is paused or closed.
/// </summary>
public class DateTimeTimer
{
	private readonly DateTime end;

	public DateTimeTimer(float secondsTillNext)
	{
		end = DateTime.UtcNow.AddSeconds(secondsTillNext);
	}

	/// <summary>
	/// Seconds left, never below zero.
	/// </summary>
	public float Left()
	{
		return Math.Max(0f, (float)(end - DateTime.UtcNow).TotalSeconds);
	}

	public bool IsEnded()
	{
		return DateTime.UtcNow >= end;
	}
}

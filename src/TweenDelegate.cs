using System;
using UnityEngine;

/// <summary>
/// A tween that animates nothing itself: each frame it hands the eased factor (0 to 1) to a
/// delegate, which applies it to whatever it animates.
/// </summary>
public class TweenDelegate : UITweener
{
	public Action<float, bool> onUpdate;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (onUpdate != null)
		{
			onUpdate(factor, isFinished);
		}
	}

	public static TweenDelegate Begin(GameObject go, float duration, Action<float, bool> onUpdate)
	{
		TweenDelegate comp = UITweener.Begin<TweenDelegate>(go, duration);
		comp.onUpdate = onUpdate;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}

// Stands in for NGUI's TweenWidth: changes the width of the object's widget.
using UnityEngine;

/// <summary>
/// NGUI's TweenWidth can also reposition a parent table (updateTable); this stub has no such
/// option.
/// </summary>
public class TweenWidth : UITweener
{
	public int from = 100;
	public int to = 100;

	public int value
	{
		get { UIWidget w = GetComponent<UIWidget>(); return w != null ? w.width : 0; }
		set { UIWidget w = GetComponent<UIWidget>(); if (w != null) w.width = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Mathf.RoundToInt(from + (to - from) * factor);
	}

	public static TweenWidth Begin(UIWidget widget, float duration, int width)
	{
		TweenWidth comp = Begin<TweenWidth>(widget.gameObject, duration);
		comp.from = widget.width;
		comp.to = width;
		comp.JumpIfInstant();
		return comp;
	}
}

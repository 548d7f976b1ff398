// Stands in for NGUI's TweenColor: changes the colour of the object's widget, or else of its
// renderer's material.
using UnityEngine;

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	/// <summary>
	/// Only a widget or a renderer's material is read and set here; NGUI's TweenColor also handles
	/// a Light, which this stub ignores.
	/// </summary>
	public Color value
	{
		get
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) return w.color;
			Renderer r = GetComponent<Renderer>();
			return r != null && r.material != null ? r.material.color : Color.black;
		}
		set
		{
			UIWidget w = GetComponent<UIWidget>();
			Renderer r = w == null ? GetComponent<Renderer>() : null;
			if (w != null) w.color = value;
			else if (r != null && r.material != null) r.material.color = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = from + (to - from) * factor;
	}

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = Begin<TweenColor>(go, duration);
		comp.from = comp.value;
		comp.to = color;
		comp.JumpIfInstant();
		return comp;
	}
}

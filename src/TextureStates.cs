using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Switches a texture widget between the looks set for each WidgetState (texture and tint).
/// </summary>
public class TextureStates : MonoBehaviour
{
	public UITexture target;
	public List<TextureColorState> states = new List<TextureColorState>();
	public float duration = 0.2f;

	/// <summary>
	/// instant applies the tint at once; otherwise it fades to it over duration.
	/// </summary>
	public void SetState(WidgetState state, bool instant)
	{
		if (target == null)
		{
			target = GetComponent<UITexture>();
		}
		TextureColorState look = states.Find(s => s.state == state);
		if (target == null || look == null)
		{
			Debug.LogWarning("No texture state " + state + " on " + name);
			return;
		}
		if (look.texture != null)
		{
			target.mainTexture = look.texture;
		}
		if (instant)
		{
			target.color = look.color;
		}
		else
		{
			TweenColor.Begin(target.gameObject, duration, look.color);
		}
	}
}

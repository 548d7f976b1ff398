// Stands in for NGUI's UILabel: a widget showing text, with the project's text deformation styles
// and its Localize shortcut.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline, Outline8 }
	public enum DeformationStyle { None, Radial, RadialPlain, Wave, Sin, Vertical, Squeez, RandomRotate, PerspectiveVertical, PerspectiveHorizontal }

	[SerializeField] string mText = "";
	public UIFont bitmapFont;
	public int fontSize = 16;
	public Effect effectStyle = Effect.None;
	public Color effectColor = Color.black;
	public Vector2 effectDistance = Vector2.one;

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}

	// Shows the text of the key in the current language.
	public void Localize(string key)
	{
		text = Localization.Get(key);
	}
}

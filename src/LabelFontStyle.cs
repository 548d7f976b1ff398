/*
 * Gives one object the look of another by copying what both objects have: widget colour and size,
 * label font, font size and effect style and colour, and sprite atlas and name. A part that either
 * object lacks is skipped, but the scale is copied whenever both objects exist.
 */
using UnityEngine;

/// <summary>
/// Copies the look of a template's widget (label font and colours, sprite, size) onto another.
/// </summary>
public static class LabelFontStyle
{
	public static void CopyStyle(GameObject target, GameObject template)
	{
		// With either object missing nothing changes, not even the scale.
		if (target == null || template == null)
		{
			return;
		}
		UIWidget widget = target.GetComponent<UIWidget>();
		UIWidget templateWidget = template.GetComponent<UIWidget>();
		if (widget != null && templateWidget != null)
		{
			widget.color = templateWidget.color;
			widget.width = templateWidget.width;
			widget.height = templateWidget.height;
		}
		UILabel label = target.GetComponent<UILabel>();
		UILabel templateLabel = template.GetComponent<UILabel>();
		if (label != null && templateLabel != null)
		{
			label.bitmapFont = templateLabel.bitmapFont;
			label.fontSize = templateLabel.fontSize;
			label.effectStyle = templateLabel.effectStyle;
			label.effectColor = templateLabel.effectColor;
		}
		UISprite sprite = target.GetComponent<UISprite>();
		UISprite templateSprite = template.GetComponent<UISprite>();
		if (sprite != null && templateSprite != null)
		{
			sprite.atlas = templateSprite.atlas;
			sprite.spriteName = templateSprite.spriteName;
		}
		target.transform.localScale = template.transform.localScale;
	}
}

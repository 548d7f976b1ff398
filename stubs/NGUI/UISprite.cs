// Stands in for NGUI's UISprite: a widget showing one named sprite of an atlas.
using UnityEngine;

public class UISprite : UIBasicSprite
{
	public UIAtlas atlas;
	public string spriteName;

	// The sprite's size in the atlas, when the atlas knows it.
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		UISpriteData sp = atlas != null ? atlas.GetSprite(spriteName) : null;
		if (sp != null) SetNativeSize(sp.width, sp.height);
	}
}

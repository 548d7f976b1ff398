// Stands in for NGUI's UITexture: a widget showing a whole texture, with its material and shader.
using UnityEngine;

public class UITexture : UIBasicSprite
{
	[SerializeField] Texture mTexture;
	public Material material;
	public Shader shader;

	public Texture mainTexture
	{
		get { return mTexture != null ? mTexture : (material != null ? material.mainTexture : null); }
		set { mTexture = value; }
	}

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		Texture tex = mainTexture;
		if (tex != null) SetNativeSize(tex.width, tex.height);
	}
}

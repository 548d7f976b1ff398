// Stands in for NGUI's UIPanel: a group of widgets with its own alpha and depth.
using UnityEngine;

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	// Rebuilds the panel's geometry; nothing is drawn here, so there is nothing to rebuild.
	public void Refresh() { }
}

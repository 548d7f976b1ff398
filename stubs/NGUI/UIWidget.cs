// Stands in for NGUI's UIWidget: a rectangle on the interface that keeps its colour, alpha,
// depth, size and pivot, follows its anchors and resizes its box collider.
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth;
	public bool autoResizeBoxCollider;

	UIDrawCall mDrawCall;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set { mPivot = value; }
	}

	public int width
	{
		get { return mWidth; }
		set { mWidth = Mathf.Max(2, value); ResizeCollider(); }
	}

	public int height
	{
		get { return mHeight; }
		set { mHeight = Mathf.Max(2, value); ResizeCollider(); }
	}

	// Widgets are drawn after the panel's first queue (3000), in order of depth.
	public UIDrawCall drawCall
	{
		get
		{
			if (mDrawCall == null) mDrawCall = new UIDrawCall();
			mDrawCall.renderQueue = 3000 + mDepth;
			return mDrawCall;
		}
	}

	void ResizeCollider()
	{
		if (autoResizeBoxCollider) NGUITools.UpdateWidgetCollider(gameObject);
	}

	protected override void OnAnchor()
	{
		Vector2 po = NGUIMath.GetPivotOffset(mPivot);
		Vector3 p = transform.localPosition;
		float l = p.x - po.x * mWidth, b = p.y - po.y * mHeight;
		float r = AnchorSide(rightAnchor, true, l + mWidth), t = AnchorSide(topAnchor, false, b + mHeight);
		l = AnchorSide(leftAnchor, true, l);
		b = AnchorSide(bottomAnchor, false, b);
		width = Mathf.RoundToInt(r - l);
		height = Mathf.RoundToInt(t - b);
		transform.localPosition = new Vector3(Mathf.Lerp(l, r, po.x), Mathf.Lerp(b, t, po.y), p.z);
	}

	// Whole-pixel position and a unit scale; the widget types with art also take its native size.
	public virtual void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.RoundToInt(p.x), Mathf.RoundToInt(p.y), Mathf.RoundToInt(p.z));
		Vector3 s = transform.localScale;
		transform.localScale = new Vector3(s.x < 0f ? -1f : 1f, s.y < 0f ? -1f : 1f, 1f);
	}

	// The project's form: pixel perfect, then shrunk (keeping the ratio) to fit maxSize.
	public void MakePixelPerfect(int maxSize)
	{
		MakePixelPerfect();
		int larger = Mathf.Max(mWidth, mHeight);
		if (maxSize > 0 && larger > maxSize)
		{
			float k = (float)maxSize / larger;
			width = Mathf.RoundToInt(mWidth * k);
			height = Mathf.RoundToInt(mHeight * k);
		}
	}

	protected void SetNativeSize(int w, int h)
	{
		if (w > 0 && h > 0)
		{
			width = w;
			height = h;
		}
	}
}

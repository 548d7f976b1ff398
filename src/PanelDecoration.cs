/*
 * Positions a decoration sprite relative to the nearest PanelBorder on this object or its parents
 * by setting NGUI anchors. ApplyGuiSettings uses anchorRectBig for Big borders and anchorRect
 * otherwise. It turns the two anchor enums into relative points 0, 0.5 or 1 on the border, where 0
 * is left or bottom and 1 is right or top. It then raises the depth of every widget in this
 * hierarchy by the border widget's depth.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PanelDecoration : MonoBehaviour
{
    public enum HorizontalAnchor
    {
        Left,
        Center,
        Right,
    }

    public enum VerticalAnchor
    {
        Top,
        Center,
        Bottom,
    }

    public HorizontalAnchor anchorHorizontal;
    public VerticalAnchor anchorVertical;
    public Rect anchorRect;
    public Rect anchorRectBig;
    public bool apply;
    
    /// <summary>
    /// Requires a UISprite on this object. If no PanelBorder is found, it logs an error and returns
    /// before changing anything.
    /// </summary>
    public void ApplyGuiSettings()
    {
        UISprite panelDecoration = GetComponent<UISprite>();
        PanelBorder panelBorder = panelDecoration.gameObject.GetComponentInParent<PanelBorder>();
        if (panelBorder == null)
        {
            Debug.LogError("PanelBorder not found!", panelDecoration.gameObject);
            return;
        }

        Rect anchorRectFinal = this.anchorRect;

        if (panelBorder.PanelType == PanelBorder.Type.Big)
        {
            anchorRectFinal = this.anchorRectBig;
        }

        panelDecoration.SetAnchor(panelBorder.gameObject);

        float leftAnchor = 0f;
        float rightAnchor = 0f;
        float topAnchor = 0f;
        float bottomAnchor = 0f;

		// In every combination left equals right and top equals bottom, so all edges pin to one
		// point of the border and the offsets alone set the sprite's size. Example: Right and Top
		// give 1 on every side, the border's top-right corner.
		switch (anchorHorizontal)
		{
		case HorizontalAnchor.Left:
		{
		    switch (anchorVertical)
		    {
  		    case VerticalAnchor.Top:
		    {
                    leftAnchor = 0;
		        rightAnchor = 0;
                topAnchor = 1;
                bottomAnchor = 1;
		        break;
		    }
		    case VerticalAnchor.Center:
		    {
                    leftAnchor = 0f;
		        rightAnchor = 0f;
                topAnchor = 0.5f;
                bottomAnchor = 0.5f;
		        break;
		    }

		    case VerticalAnchor.Bottom:
		    {
                    leftAnchor = 0;
		        rightAnchor = 0;
                topAnchor = 0;
                bottomAnchor = 0;
                    break;
                }
            }
		    break;
		}
		case HorizontalAnchor.Center:
        	{
		    switch (anchorVertical)
		    {
		    case VerticalAnchor.Top:
		    {
                    leftAnchor = 0.5f;
                    rightAnchor = 0.5f;
                    topAnchor = 1;
                    bottomAnchor = 1;
                    break;
                }
		    case VerticalAnchor.Center:
		    {                
                    leftAnchor = 0.5f;
                    rightAnchor = 0.5f;
                    topAnchor = 0.5f;
                    bottomAnchor = 0.5f;
                    break;
                }

		    case VerticalAnchor.Bottom:
		    {
                    leftAnchor = 0.5f;
                    rightAnchor = 0.5f;
                    topAnchor = 0;
                    bottomAnchor = 0;
                    break;
                }
            }
		    break;
		}
		case HorizontalAnchor.Right:
		{
		    switch (anchorVertical)
		    {
		    case VerticalAnchor.Top:
		    {
                    leftAnchor = 1;
                    rightAnchor = 1;
                    topAnchor = 1;
                    bottomAnchor = 1;
                    break;
                }
		    case VerticalAnchor.Center:
		    {
                    leftAnchor = 1;
                    rightAnchor = 1;
                    topAnchor = 0.5f;
                    bottomAnchor = 0.5f;
		        break;
		    }
		    case VerticalAnchor.Bottom:
		    {
                    leftAnchor = 1;
                    rightAnchor = 1;
                    topAnchor = 0;
                    bottomAnchor = 0;
                    break;
                }
            }
		    break;
		}
		}
		
        // The Rect serves as four offsets, not a position and size: x goes to left, y to right,
        // width to bottom and height to top. Example: (-10, 30, -5, 15) with Left and Bottom spans
        // from 10 left of the border's left edge to 30 right of it, and from 5 below its bottom to
        // 15 above.
        panelDecoration.leftAnchor.Set(leftAnchor, anchorRectFinal.x);
        panelDecoration.bottomAnchor.Set(bottomAnchor, anchorRectFinal.width);
        panelDecoration.rightAnchor.Set(rightAnchor, anchorRectFinal.y);
        panelDecoration.topAnchor.Set(topAnchor, anchorRectFinal.height);

        // The result also includes this object's own UISprite. Depth is added rather than set, so
        // each further call raises all these depths again by the border's depth.
        UIWidget[] childs = gameObject.GetComponentsInChildren<UIWidget>();

        foreach (UIWidget child in childs)
        {
            child.depth = child.depth + panelBorder.GetComponent<UIWidget>().depth;
        }
    }
 }

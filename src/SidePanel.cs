/*
 * Lays out a panel sprite as a strip of size pixels along one screen edge by setting its NGUI
 * anchors, and slides the panel in and out with 0.3 second position tweens. SetVisible toggles the
 * object and re-syncs the anchors, then lets the attached MainPanel adjust to this panel. Start
 * and end tween positions are derived from the edge, size and tweenOffset.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(UIWidget))]
[RequireComponent(typeof(UIStretch))]
public class SidePanel : MonoBehaviour
{
    public PanelPosition pos;
    public int size = 360;
    public int tweenOffset;

    public UIWidget panelSprite;
    public MainPanel mainPanel;
    internal bool shown;

	private void Sync()
	{
        // Outside play mode the stretch style is forced to Both and the object renamed, so scene
        // setup stays consistent in the editor.
        if (!Application.isPlaying)
        {
            GetComponent<UIStretch>().style = UIStretch.Style.Both;
            name = "SidePanel";
        }

		if (panelSprite != null)
		{
			// Anchor offsets can only be set on an anchored widget; without anchors the method
			// stops here and the MainPanel is not synced either.
			if (!panelSprite.isAnchored)
			{
				Debug.LogError("Anchor not found for side panel!", gameObject);
				return;
			}

            switch (pos)
            {
                case PanelPosition.Left:
                    {
                        // The Rect only carries four numbers: x is the left offset, y the right,
                        // height the top and width the bottom. For Left with size 360, both
                        // horizontal anchors sit on the left edge with offsets 0 and 360, giving a
                        // 360-wide full-height strip.
                        var anchor = new Rect(0, size, 0, 0);
                        panelSprite.leftAnchor.Set(0f, anchor.x);
                        panelSprite.rightAnchor.Set(0f, anchor.y);
                        panelSprite.topAnchor.Set(1f, anchor.height);
                        panelSprite.bottomAnchor.Set(0f, anchor.width);

                        panelSprite.pivot = UIWidget.Pivot.Left;
                    }
                    break;
                case PanelPosition.Right:
                    {
                        // Both horizontal anchors sit on the right edge, from -size to 0, so the
                        // strip hugs the right side.
                        var anchor = new Rect(-size, 0f, 0, 0);
                        panelSprite.leftAnchor.Set(1f, anchor.x);
                        panelSprite.rightAnchor.Set(1f, anchor.y);
                        panelSprite.topAnchor.Set(1f, anchor.height);
                        panelSprite.bottomAnchor.Set(0f, anchor.width);

                        panelSprite.pivot = UIWidget.Pivot.Right;
                    }
                    break;
                case PanelPosition.Top:
                    {
                        // Top and bottom anchors both use the top edge, with offsets 0 and -size,
                        // giving a full-width strip size pixels high.
                        var anchor = new Rect(0, 0, -size, 0);
                        panelSprite.leftAnchor.Set(0f, anchor.x);
                        panelSprite.rightAnchor.Set(1f, anchor.y);
                        panelSprite.topAnchor.Set(1f, anchor.height);
                        panelSprite.bottomAnchor.Set(1f, anchor.width);
                        panelSprite.pivot = UIWidget.Pivot.Top;
                    }
                    break;
                case PanelPosition.Bottom:
                    {
                        // Top anchor at the bottom edge plus size and bottom anchor at the bottom
                        // edge, a strip size pixels high along the bottom.
                        var anchor = new Rect(0,0, 0, size);
                        panelSprite.leftAnchor.Set(0f, anchor.x);
                        panelSprite.rightAnchor.Set(1f, anchor.y);
                        panelSprite.topAnchor.Set(0f, anchor.height);
                        panelSprite.bottomAnchor.Set(0f, anchor.width);
                        panelSprite.pivot = UIWidget.Pivot.Bottom;
                        break;
                    }
            }

            panelSprite.UpdateAnchors();
		}

        if (mainPanel != null)
        {
            mainPanel.Sync(this);
        }

	}
    /// <summary>
    /// Sync runs in both branches so anchors and the MainPanel are refreshed whether the panel
    /// appears or disappears.
    /// </summary>
    public void SetVisible(bool showSidePanel)
    {
        shown = showSidePanel;
        if (shown)
        {
            NGUITools.SetActiveSelf(gameObject, true);
            Sync();
        }
        else
        {
            NGUITools.SetActiveSelf(gameObject, false);
            Sync();
        }
    }

    /// <summary>
    /// Off-screen position one panel size plus tweenOffset beyond its edge, e.g. Left with size 360
    /// and tweenOffset 40 gives (-400, 0, 0); the local origin is the shown position.
    /// </summary>
    public Vector3 GetStartPosition()
    {
        switch (pos)
        {
            case PanelPosition.Left:
                return new Vector3(-size - tweenOffset, 0, 0);
            case PanelPosition.Right:
                return new Vector3(size + tweenOffset, 0, 0);
            case PanelPosition.Bottom:
                return new Vector3(0, -size - tweenOffset, 0);
            case PanelPosition.Top:
                return new Vector3(0, size + tweenOffset, 0);
        }
        return Vector3.zero;
    }

    public Vector3 GetEndPosition()
    {
        return Vector3.zero;
    }

    public void Hide()
    {
        var tw = TweenPosition.Begin(gameObject, 0.3f, GetStartPosition());
        GuiSettings.SetEaseMethod(tw, UITweener.Method.EaseOut);
    }

    public void Show()
    {
        var tw = TweenPosition.Begin(gameObject, 0.3f, GetEndPosition());
        // Setting from makes the slide always start off-screen, even if a Hide tween was midway.
        tw.from = GetStartPosition();
        GuiSettings.SetEaseMethod(tw, UITweener.Method.EaseOut);
    }

    /// <summary>
    /// Copies both the root widget depth and the sprite depth from another panel so the two draw at
    /// the same level.
    /// </summary>
    internal void SetDepth(SidePanel sidePanel)
    {
        GetComponent<UIWidget>().depth = sidePanel.GetComponent<UIWidget>().depth;
        panelSprite.depth = sidePanel.panelSprite.depth;
    }

    public enum PanelPosition
    {
        Left,
        Right,
        Bottom,
        Top
    }
}

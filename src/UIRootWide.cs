/*
 * On each resize, picks the wide or tall size and applies it to the assigned NGUI UIRoot and uGUI
 * CanvasScaler. Either one may be unassigned. GuiBase then recomputes its resize factor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIRootWide : ScreenSizeListener
{
	public UIRoot uiRoot;
	public UnityEngine.UI.CanvasScaler uiRootCanvas;

	public int wideWidth = 960;
	public int wideHeight = 960;
	public int tallWidth = 720;
	public int tallHeight = 1280;

	void Awake()
	{
		base.Awake();

	}

	protected override void OnResize()
	{
		if (uiRoot != null)
		{
			// The same IsWide answer picks between the two size pairs for both roots.
			bool isWide = ScreenSizeListener.IsWide();
			if (isWide)
			{
				uiRoot.manualHeight = wideHeight;
				uiRoot.manualWidth = wideWidth;
			}
			else
			{
				uiRoot.manualHeight = tallHeight;
				uiRoot.manualWidth = tallWidth;
			}
		}

		if (uiRootCanvas != null)
		{
			bool isWide = ScreenSizeListener.IsWide();
			if (isWide)
			{
				uiRootCanvas.referenceResolution = new Vector2(wideWidth, wideHeight);
			}
			else
			{
				uiRootCanvas.referenceResolution = new Vector2(tallWidth, tallHeight);
			}
		}

		// Called last, so it runs after both roots have the new size, and it runs even when
		// neither root is assigned.
		GuiBase.UpdateResizeKoef();
	}
}

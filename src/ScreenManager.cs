/*
 * Watches screen size, device orientation and fullscreen state each frame and, on any change,
 * raises onScreenSizeChanged and refreshes NGUI anchors and GuiBase's resize factor. The tracked
 * state is static; Awake zeroes it, registers this instance with GuiBase and forces a first
 * resize.
 */
using UnityEngine;
using System.Collections;

public class ScreenManager : MonoBehaviour
{
    private static int mWidth = 0;
    private static int mHeight = 0;
    private static DeviceOrientation mOrientation;
    private static bool mIsFullScreen = false;
    public event OnScreenSizeChange onScreenSizeChanged;
	void Awake()
	{
        GuiBase.screenManager = this;
        mWidth = 0;
        mHeight = 0;
        mIsFullScreen = false;
        mOrientation = DeviceOrientation.Unknown;
        ResizeScreen();
	}

    void LateUpdate()
    {
        CheckSize();
    }

    private void CheckSize()
    {
        // An Unknown orientation never counts as a change, so a device reporting Unknown resizes
        // only when width, height or fullscreen change.
        int currentWidth = Screen.width; int currentHeight = Screen.height; DeviceOrientation currentOr = Input.deviceOrientation; var currentScrn = Screen.fullScreen; if (currentWidth != mWidth || currentHeight != mHeight || currentOr != DeviceOrientation.Unknown && currentOr != mOrientation || currentScrn != mIsFullScreen) { mWidth = currentWidth; mHeight = currentHeight; mOrientation = currentOr; mIsFullScreen = currentScrn; ResizeScreen(); }
    }

    public void ResizeScreen()
    {
        if (onScreenSizeChanged != null)
        {
            onScreenSizeChanged();
        }
        UIOptimizedAnchor.OnResize();
        GuiBase.UpdateResizeKoef();
        StartCoroutine(ResizeOnceMore());
    }

    /// <summary>
    /// Runs the anchor update again one frame after ResizeScreen's own pass.
    /// </summary>
    IEnumerator ResizeOnceMore()
    {
        yield return null;
        UIOptimizedAnchor.OnResize();
    }
}

/*
 * Base for components that re-layout on screen changes: subclasses implement OnResize, which runs
 * from Awake, Start, OnEnable, CallResize and each UICamera.onScreenResize event until OnDestroy
 * unsubscribes. Static helpers give the aspect ratio and judge whether a popup fits the current
 * screen.
 */
using UnityEngine;

public abstract class ScreenSizeListener : MonoBehaviour
{
    internal void Awake()
    {
        UICamera.onScreenResize += OnResize;
        OnResize();
    }

    void OnDestroy()
    {
        UICamera.onScreenResize -= OnResize;
    }

    public void CallResize()
    {
        OnResize();
    }

    void Start() { OnResize(); }
    void OnEnable() { OnResize(); }

    protected abstract void OnResize();

    /// <summary>
    /// Width divided by height, e.g. 1920x1080 gives 1.78; a zero height falls back to that same
    /// ratio instead of dividing by zero.
    /// </summary>
    public static float GetScreenKoef()
    {
        if (Screen.height == 0)
        {
            return 1.777777777f;
        }
        else
        {
            return ((float) Screen.width)/((float) Screen.height);
        }
        
    }

    public static bool IsWide()
    {
        return GetScreenKoef() >= 1.0f;
    }

    /// <summary>
    /// True when orientation matches the popup's wideScreen flag and the UI root is at least
    /// minWideScreenWidth wide, or when a positive minimum is set and met, whatever the
    /// orientation; e.g. minimum 800 and width 1000 fits both ways.
    /// </summary>
    public static bool Fits(IngamePopupGeneral ingamePopup)
    {
        var screenWidth = GuiBase.GetUIRootWidth();
        var isWide = IsWide();
        var widthSuits = screenWidth >= ingamePopup.minWideScreenWidth;
        var checkRequired = ingamePopup.minWideScreenWidth > 0;
        var suits1 = ingamePopup.wideScreen == isWide;
        var suits2 = checkRequired && widthSuits;
        return (suits1 && widthSuits) || suits2;
    }
}

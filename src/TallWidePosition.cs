/*
 * Adjusts this object by aspect ratio on every resize: optionally hides it above DisableKoef,
 * toggles it for wide or tall screens, and swaps local position and scale between the wide and
 * tall values. Steps run in order, so the wide/tall toggles override the ratio check when both are
 * set.
 */
using UnityEngine;

public class TallWidePosition : ScreenSizeListener
{
    public bool ChangePosition;
    public Vector3 tallPosition;
    public Vector3 widePosition;

    public bool ChangeScale;
    public Vector3 tallScale = Vector3.one;
    public Vector3 wideScale = Vector3.one;

    public bool DisableOnWide;
    public bool DisableOnTall;
    public bool DisableAfterKoef;
    public float DisableKoef = 1.0f;

    protected override void OnResize()
    {
        var isWide = IsWide();

        // E.g. DisableKoef 1.5 on a 1920x1080 screen (ratio 1.78) deactivates the object.
        if (DisableAfterKoef)
        {
            if (GetScreenKoef() > DisableKoef)
            {
                NGUITools.SetActiveSelf(gameObject, false);
            }
            else
            {
                NGUITools.SetActiveSelf(gameObject, true);
            }
        }


        if (isWide)
        {
            // DisableOnWide and DisableOnTall set opposite states here; if both are on, the later
            // DisableOnTall call wins and the object stays active on wide screens.
            if (DisableOnWide)
            {
                NGUITools.SetActiveSelf(gameObject, false);
            }
            if (DisableOnTall)
            {
                NGUITools.SetActiveSelf(gameObject, true);
            }

            if (ChangePosition)
            {
                transform.localPosition = widePosition;
            }

            if (ChangeScale)
            {
                transform.localScale = wideScale;
            }
        }
        else
        {
            if (DisableOnWide)
            {
                NGUITools.SetActiveSelf(gameObject, true);
            }
            if (DisableOnTall)
            {
                NGUITools.SetActiveSelf(gameObject, false);
            }
            if (ChangePosition)
            {
                transform.localPosition = tallPosition;
            }
            if (ChangeScale)
            {
                transform.localScale = tallScale;
            }
        }
    }
    
}

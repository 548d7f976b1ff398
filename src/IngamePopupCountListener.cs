/*
 * Hides a pair of target objects while any popup exists and brings them back when none remain. It
 * does this by listening to the static popup count event. Awake subscribes and OnDestroy
 * unsubscribes. Awake, Start, OnEnable and CallResize also re-run the check directly. The visible
 * flag makes repeated calls with an unchanged count do nothing, so only a change between zero and
 * non-zero moves the objects.
 */
using System;
using UnityEngine;
using Object = System.Object;

public class IngamePopupCountListener : MonoBehaviour
{
    public UILabel label;
    public GameObject enableDisableGameObject;
    public GameObject enableDisableGameObjectWorld;

    private int prevPopupCount = 0;
    private bool visible = true;

    protected virtual void OnPopupCountChange()
    {
        var all = IngamePopupGeneral.GetAllPopupCount();
        // This local shadows the field and only feeds the label text. The show and hide state
        // below is read through this.visible.
        var visible = IngamePopupGeneral.GetVisiblePopupCount();

        if (label != null)
        {
            label.text = "Visible:" + visible + " - all:" + all;
        }

        if (all != prevPopupCount)
        {
            prevPopupCount = all;
            Change();
        }

        // Decisions use the count of every listed popup, not just the visible ones. A listed popup
        // that is hidden but not yet removed still keeps the targets hidden.
        if (all > 0)
        {
            // 0 -> 1
            if (this.visible)
            {
                Hide();
                this.visible = false;
            }
            else
            {
                // 1 -> 1
                // only change but no action
            }
        }
        else
        {
            // 1 -> bottom
            if (!this.visible)
            {
                Show();
                this.visible = true;
            }
            else
            {
                // bottom -> bottom
                // only change but no action
            }
        }
    }

    #region OVERRIDES

    internal void Awake()
    {
        IngamePopupGeneral.onPopupCountChange += OnPopupCountChange;
        OnPopupCountChange();
    }

    void OnDestroy()
    {
        IngamePopupGeneral.onPopupCountChange -= OnPopupCountChange;
    }

    public void CallResize ()
    {
        OnPopupCountChange();
    }
    void Start()
    {
        OnPopupCountChange();
    }

    void OnEnable()
    {
        OnPopupCountChange();
    }

    #endregion

    #region OTHER

    private void Change()
    {
    }

    /// <summary>
    /// Hide passes index -1 to StartTilesMove and Show passes 0. The second object is moved with
    /// the world flag set.
    /// </summary>
    private void Hide()
    {
        if (enableDisableGameObject != null)
        {
            GuiSettings.StartTilesMove(enableDisableGameObject, -1, false, null);
        }
        if (enableDisableGameObjectWorld != null)
        {
            GuiSettings.StartTilesMove(enableDisableGameObjectWorld, -1, true, null);
        }
    }

    private void Show()
    {
        if (enableDisableGameObject != null)
        {
            GuiSettings.StartTilesMove(enableDisableGameObject, 0, false, null);
        }
        if (enableDisableGameObjectWorld != null)
        {
            GuiSettings.StartTilesMove(enableDisableGameObjectWorld, 0, true, null);
        }
    }

    #endregion
}

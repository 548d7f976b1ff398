/*
 * One tab in a TabControl, wrapping a toggle, its sprite and a contents object. SetActiveForced
 * sets the toggle and reports to the control, which restacks every tab through SetDepth. SetDepth
 * switches the sprite between the active and passive names and shows or hides the contents.
 */
using UnityEngine;

[ExecuteInEditMode]
[DisallowMultipleComponent]
[RequireComponent(typeof(BoxCollider))]
public class TabObject : MonoBehaviour
{
    private TabControl tabControl;

    [Required] public UIButton tabButton;
    [Required] public UISprite uiSprite;
    [Required] public UIToggle toggle;
    [Required] public GameObject tabContents;
    [Required] public TabType tabType;

    [HideInInspector] public string enabledSpriteName = "tab";
    [HideInInspector] public string disabledSpriteName = "tab-passive";

    private void CheckComponents()
    {
        if (tabButton == null) tabButton = gameObject.GetComponent<UIButton>();
        if (uiSprite == null) uiSprite = gameObject.GetComponent<UISprite>();
        if (toggle == null) toggle = gameObject.GetComponent<UIToggle>();
    }

    /// <summary>
    /// Also registers with the control, which skips the tab if its GameObject is already listed.
    /// </summary>
    public void SetTabControl(TabControl tabControl)
    {
        this.tabControl = tabControl;
        tabControl.AddTab(this);
    }

    public void Change()
    {
        tabControl.OnChange(this);
    }

    public bool IsActive()
    {
        return toggle.value;
    }

    public void SetActiveForced(bool newActiveState)
    {
        toggle.value = newActiveState;

        // Leaves UIToggle.current pointing at this toggle for code that reads it during the
        // change.
        UIToggle.current = toggle;

        Change();
    }

    public void SetDepth(int i, bool isActive)
    {
        uiSprite.depth = i;
        if (isActive)
        {
            // An empty sprite name leaves the current sprite unchanged.
            if (!string.IsNullOrEmpty(enabledSpriteName))
               SdUtils.SetSpriteName(uiSprite.gameObject, enabledSpriteName);

            NGUITools.SetActive(tabContents, true);
        }
        else
        {
            if (!string.IsNullOrEmpty(disabledSpriteName))
                SdUtils.SetSpriteName(uiSprite.gameObject, disabledSpriteName);

            NGUITools.SetActive(tabContents, false);
        }
    }

    public TabType GetTabType()
    {
        return tabType;
    }
}

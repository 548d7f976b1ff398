/*
 * Manages a group of tabs in which the one matching activeTabType is active. Awake drops null
 * entries and sorts the rest by object name. Start gives each tab this control and forces its
 * toggle state. Each forced change calls back into SetDepths, which restacks the sprites and shows
 * only the active tab's contents. Also runs in edit mode.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class TabControl : MonoBehaviour
{
    public TabType activeTabType = TabType.Ruby;

    public int tabGroup;
    public List<TabObject> tabs;
    public UIWidget tabBackground;

    private void Awake()
    {
        ClearTabs();
        if (tabs == null || tabs.Count == 0)
        {
            Debug.LogError("Tab Control for empty tabs");
        }
    }

    private void Start()
    {
        InitTabs();
    }

    private void InitTabs()
    {
        SetDepths();
        SetActiveTabForced();
    }

    private void SetActiveTabForced()
    {
        foreach (var item in tabs)
        {
            item.SetTabControl(this);
            if (item.GetTabType() == activeTabType)
            {
                item.SetActiveForced(true);
            }
            else
            {
                item.SetActiveForced(false);
            }
        }
    }

    /// <summary>
    /// Stacks tabs below the background in list order, then raises the active one above it. With
    /// background depth 10 and three tabs, they get 9, 8 and 7. An active second tab is then reset
    /// to 11 and its contents are shown.
    /// </summary>
    private void SetDepths()
    {
        int depth = tabBackground.depth;
        int offset = 1;

        foreach (TabObject item in tabs)
        {
            item.SetDepth(depth - offset, false);
            if (item.IsActive())
            {
                item.SetDepth(depth + 1, true);
            }
            offset++;
        }
    }

    private void ClearTabs()
    {
        List<TabObject> excludeNullTabs = new List<TabObject>();
        foreach (TabObject item in tabs)
        {
            if (item != null)
            {
                excludeNullTabs.Add(item);
            }
        }
        // Ordinal comparison is case- and culture-independent, so Tab10 sorts before Tab2.
        excludeNullTabs.Sort((x, y) =>
        {
            if (x == null) return 1;
            if (y == null) return -1;
            return string.Compare(x.name, y.name, System.StringComparison.Ordinal);
        });
        tabs = excludeNullTabs;
    }

    public void AddTab(TabObject tabObject)
    {
        ClearTabs();
        bool found = false;

        // Matches by GameObject, so a tab already in the list is not added twice.
        foreach (TabObject tab in tabs)
        {
            if (tab.gameObject == tabObject.gameObject)
            {
                found = true;
            }
        }

        if (found == false)
        {
            tabs.Add(tabObject);
        }
    }

    public void OnChange(TabObject tabObject)
    {
        SetDepths();
    }

    public void SetActiveTab(TabType tabType)
    {
        activeTabType = tabType;
        Debug.Log("Setting active type: " + tabType);
        SetActiveTabForced();
    }

    public bool TabExists(TabType tabType)
    {
        foreach (var item in tabs)
        {
            if (item.GetTabType() == tabType)
                return true;
        }
        return false;
    }
}

/*
 * Opens the menu settings popup, falling back to the general SettingsPopup, and then to the
 * language picker, when the more specific popup is not registered.
 */
using UnityEngine;
using System;

public class MenuSettingsPopup : SettingsPopup
{
    public static bool PopupExists()
    {
        return PopupManager.PopupExists(typeof (MenuSettingsPopup));
    }

    public static void ShowPopup(System.Action onClose = null)
    {
        if (PopupExists())
        {
            SettingsPopup instance = PrefabLibrary.GetPreloadedPopup(typeof(MenuSettingsPopup)) as MenuSettingsPopup;
            // Init runs before onClose is assigned, so Init never sees the new close action.
            instance.Init();
            instance.onClose = onClose;
            instance.StartAnimation();
        }
        else {
            if (SettingsPopup.PopupExists())
            {
                SettingsPopup.ShowPopup(onClose);
            }
            else
            {
                Debug.Log("Popup not exists! MenuSettingsPopup");
                LanguagePickerPopup.ShowPopup(onClose);
            }
        }
    }
}

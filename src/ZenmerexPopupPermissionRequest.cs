/*
 * Popup with a single proceed button that runs a caller-supplied action when pressed. ShowPopup
 * returns false and logs a warning when the popup is not available.
 */
using UnityEngine;
using System;

public class ZenmerexPopupPermissionRequest : IngamePopupUGUI

{
	[Required]
	public UnityEngine. UI.Button ProceedButton;

    public static bool PopupExists()
    {
        return PopupManager.PopupExists(typeof(ZenmerexPopupPermissionRequest));
    }

	public static bool ShowPopup(Action callbackAction)
    {
		if (PopupExists())
        {
			ZenmerexPopupPermissionRequest popup = (PrefabLibrary.GetPreloadedPopup(typeof(ZenmerexPopupPermissionRequest)) as ZenmerexPopupPermissionRequest);
            popup.StartAnimation();
			popup.Init(callbackAction);
			return true;
        } else
        {
			Debug.LogWarning("ZenmerexPopupPermissionRequest dialog not found!");
			return false;
        }
    }

	public void Init(Action callbackAction)
	{
        

        if (ProceedButton != null)
        {
            // Clearing old listeners stops repeat showings of the reused popup from firing earlier
            // callbacks. The popup closes before the callback runs, and a null callback only
            // closes it.
            ProceedButton.onClick.RemoveAllListeners();
            ProceedButton.onClick.AddListener(() => { Close();

                if(callbackAction != null)
                {
                    callbackAction();
                }
            });
        }
        else
        {
            Debug.LogError("No proceed button found!");
        }
    }

    protected internal override void RealStartAnimation(bool useAnimation = true)
    {
        base.RealStartAnimation(useAnimation: false); // Always pop up dialog.
    }
}

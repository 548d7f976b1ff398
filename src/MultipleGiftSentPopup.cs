/*
 * Shows the preloaded "multiple gifts sent" popup without an existence check and keeps the close
 * action.
 */
using System;

public class MultipleGiftSentPopup : IngamePopup {
    public static void ShowPopup(System.Action onClose = null)
    {
        MultipleGiftSentPopup instance = PrefabLibrary.GetPreloadedPopup(typeof(MultipleGiftSentPopup)) as MultipleGiftSentPopup;
        instance.onClose = onClose;
        instance.StartAnimation();
    }
}

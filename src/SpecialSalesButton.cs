/*
 * Shows a special-offer button, with a countdown, only while an offer is active. Sync runs at
 * startup, after a click, whenever the static onChangedState event fires, and when the countdown
 * ends. Each Sync re-arms the timer from the offer's current remaining duration.
 */
using UnityEngine;

[RequireComponent(typeof(UIButton))]
public class SpecialSalesButton : MonoBehaviour 
{
    public static OnChangeSpecialSalesButtonState onChangedState;

    [Required]
    public CountDown remainingTimer;

    void Awake()
    {
        CheckButton();
        Sync();
        onChangedState += Sync;
    }

    private void CheckButton()
    {
       var button =  gameObject.GetComponent<UIButton>();
       if (button != null)
       {
           // Existing click handlers are cleared so that opening the offer popup is the button's
           // only action.
           if (button.onClick != null)
               button.onClick.Clear();

           EventDelegate.Set(button.onClick, ShowOfferPopup);
       }
    }

    void OnDestroy()
    {
        onChangedState -= Sync;
    }

    public void ShowOfferPopup()
    {
        SpecialSaleManager.ShowOfferPopup();
        Sync();
    }

    void Sync()
    {
        bool isOfferActive = IsOfferActive();
        if (isOfferActive)
        {
            ReSyncTimer();
        }
        NGUITools.SetActiveSelf(gameObject, isOfferActive);

    }

    private bool IsOfferActive()
    {
        return (SpecialSaleManager.ActiveOffer() != null);
    }

    private void ReSyncTimer()
    {
        // A positive duration restarts the countdown with ReSyncTimer as its sync action and Sync
        // as its end action. Zero or less, while the offer is still active, runs Sync again.
        float newDuration = SpecialSaleManager.SyncSpecialOfferDuration();
        if (remainingTimer != null)
        {
            if (newDuration > 0.0f)
            {
                this.remainingTimer.SetTimer(newDuration, 0, false, null);
                this.remainingTimer.SetSyncAction(ReSyncTimer);
                this.remainingTimer.action = Sync;
            }
            else if (IsOfferActive())
            {
                Sync();
            }
        }
    }

    public delegate void OnChangeSpecialSalesButtonState();
}

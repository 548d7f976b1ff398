/*
 * Shows the ask-lives button only when friends are supported, and on click opens the mass gift
 * popup for GiftType.GIFT.
 */
using UnityEngine;

public class AskLivesButton : MonoBehaviour {
	
	public UIButton AskLifeButton;
	
	void AskLives()
	{
		AskMassGiftPopup.ShowPopup(GiftType.GIFT, null);
	}

    private void Awake()
    {
        Init();
    }

    void Init()
	{     
		EventDelegate.Set(AskLifeButton.onClick, AskLives);  
		
		SyncVisibility();
	}	
	
	public void SyncVisibility()
	{
		if (Friends.IsFriendsSupported())
        {
            NGUITools.SetActiveSelf(AskLifeButton.gameObject, true);
            // The click handler is rebound each time the button is shown; Set replaces it, so it
            // is never added twice.
            EventDelegate.Set(AskLifeButton.onClick, AskLives);
        }
        else
        {
            NGUITools.SetActiveSelf(AskLifeButton.gameObject, false);
        }
	}
}

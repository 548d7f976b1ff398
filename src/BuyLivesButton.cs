/*
 * Offer panel that sells one life for rubies. SyncLabels reads current and max lives, computes the
 * ruby price, and updates heart icons, texts and the price button. It hides the whole panel when
 * lives are full, and it runs on Awake and again on every OnLiveGained event. Buy converts rubies
 * to lives, refreshes resource listeners and closes the owning popup, or opens the ruby shop when
 * the conversion fails.
 */
using UnityEngine;


public class BuyLivesButton : MonoBehaviour
{
	public UILabel PopupName;
	public UILabel PopupDescr;
    public GameObject FullLivesGameObject;

    public System.Collections.Generic.List<UISprite> heartIcons;
	
	private IngamePopupGeneral popup;

	public UILabel livePanelLabel;
	[Required]
	public PriceButton lifePriceButton;
	
	/// <summary>
	/// Set by SyncLabels: 1 when any life is missing, otherwise max minus current, which is zero or
	/// less.
	/// </summary>
	private int missingLives;
	private int neededRuby;

	internal void SetPopup(IngamePopupGeneral popup)
	{
		this.popup = popup;
	}
	
	void Awake()
	{
		// Subscribed here and removed in OnDestroy, so the static event does not call into a
		// destroyed panel.
		IntegrationCallbacks.OnLiveGained += OnLiveGained;
		Init();
	}

	void OnDestroy()
    {
        IntegrationCallbacks.OnLiveGained -= OnLiveGained;
    }

    void OnLiveGained()
    {
        Debug.Log("OnLiveGained for Buy Lives Button");
        SyncLabels();
    }

    void Init () 
	{  
		SyncLabels();
	}


    void Buy()
    {
        if (Wealth.ConvertRubiesToLives(neededRuby))
        {
            GuiBase.UpdateAllResourceListeners();
            Close();
        }
        else
        {
            PopupManager.OpenShop(ShopFocusType.Ruby, null);
        }
    }

    void Close()
	{
		if (popup != null)
		{
			popup.Close();
		}
	}
	
	public void SyncLabels()
	{
		int currentLives = Wealth.GetLives(true);
		int maxLives = Wealth.GetMaxLives();
		int options = The.rubySetup.LifeToRubyRatio;
		
		// Only the sign of this gap matters, because any gap is set to one life below. With 5 max,
		// 2 current and a ratio of 10, the price is 1 * 10 = 10 rubies.
		missingLives = maxLives - currentLives;
		
		
		bool hideButton = false;
		
		if (missingLives <= 0)
		{
			hideButton = true;
		}
		else
		{
			missingLives = 1;
		}
		
		neededRuby = missingLives * options;

        if (heartIcons.Count > 0)
        {
            for (int i = 0; i < heartIcons.Count; i++)
            {
                // Hearts at indices below the current life count are full. With 3 lives and 5
                // icons, indices 0 to 2 are full and 3 to 4 are empty.
                if (i < currentLives)
                {
                    heartIcons[i].spriteName = "icon-life";
                }
                else
                {
                    heartIcons[i].spriteName = "icon-life-empty";
                }
            }
        }

        if (FullLivesGameObject != null)
        {
            if (Wealth.IsLivesFull(true))
            {
                NGUITools.SetActive(FullLivesGameObject, true);
            }
            else
            {
                NGUITools.SetActive(FullLivesGameObject, false);
            }
        }

        if (Wealth.IsLivesFull(true))
        {
            PopupName.text = Localization.Get("LivesAlreadyFull");

            if (PopupDescr != null)
                PopupDescr.text = Localization.Get("LivesFull");
        }
        else if (currentLives > 0)
        {
            PopupName.text = string.Format(Localization.Get("LivesLeft"), currentLives);

            if (PopupDescr != null)
                PopupDescr.text = Localization.Get("LivesLeftAddMore");
        }
        else
        {
            PopupName.text = Localization.Get("NoLives");

            if (PopupDescr != null)
                PopupDescr.text = Localization.Get("NoLivesAddMore");
        }

        // Buy reads neededRuby when clicked, so it charges the price from the latest sync, which
        // matches the price shown here.
        lifePriceButton.SetAction(Buy);
		lifePriceButton.SetPrice(neededRuby, RewardType.RUBIES);
		lifePriceButton.SetText(string.Format(Localization.Get("BuyLifeForRubySimple"), missingLives));

		livePanelLabel.text = "+" + missingLives + " [life]";
		
		// The panel hides itself when no life is missing, so no zero-price offer is shown.
		if (hideButton)
		{
			NGUITools.SetActive(gameObject, false);
		}
		else
		{
			NGUITools.SetActive(gameObject, true);
		}
	}
}

/*
 * Popup that fills one rotating landing banner and up to four small banners with house-ad entries.
 * On first use, Init spawns loading placeholders and starts FetchGameInfo, which requests banners
 * one index at a time. Featured entries go to gamesLanding and the rest to gamesSmall. The lists
 * and alreadyDone are static, so later showings draw from this cache. AutoSwitch rotates the
 * landing pin on a timer, and a click reports to the ad server before opening the game's link.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ZenmerexPopupMoreGames5 : IngamePopup 
{
	public GameObject LoadingPrefab;

	public GameObject[] SpawnedLoader;

	public Transform[] WhereLoadersNeedsToBeAt;

	public UITexture LandingImage;
	
	public UIButton LandingButton;

	public UITexture[] SmallImage;

	public UIButton[] SmallButton;
     
	public float LandingSwitchDelay=4f;
	/// <summary>
	/// -99 means no pin is chosen yet. PinTapped sets it to the tapped pin's sibling index, which
	/// also indexes gamesLanding.
	/// </summary>
	private int currentPin = -99;

	public GameObject[] PinsOn;
	public GameObject[] PinsOff;

	public int maxPinsLanding=5;

	public TweenAlpha[] Flashes;

	private bool doCountTime = true;

		private float localTimer;

		/// <summary>
		/// Static, so the fetched entries outlive this popup instance. Each pair holds the ad info
		/// and its banner index.
		/// </summary>
		private static List<KeyValuePair<HouseAdInfo,int>> gamesLanding=null;
		private static List<KeyValuePair<HouseAdInfo,int>> gamesSmall;



	//ALL STATIC

	private static bool alreadyDone=false;

	private static ZenmerexPopupMoreGames5 popup;

    public static bool PopupExists()
    {
        return PopupManager.PopupExists(typeof(ZenmerexPopupMoreGames5));
    }

	public static void ShowPopup()
    {
        if (PopupExists())
        {
			popup = PrefabLibrary.GetPreloadedPopup(typeof(ZenmerexPopupMoreGames5)) as ZenmerexPopupMoreGames5;
            popup.StartAnimation();
			popup.Init();
			Debug.Log("ZenmerexPopupMoreGames5");

        } else
        {
			Debug.LogWarning("MoreGamesPopup not found!");
        }
    }

	void Init()
	{
		// Values below 5 go through SetupPins; anything larger is clamped to 5.
		if(maxPinsLanding < 5)
		{
			SetupPins(maxPinsLanding);
		}
		else
		{
			maxPinsLanding=5;
		}
		ManualAwake();
		SetupButtons();

		// Only the first showing fetches. The lists are reset here and then filled by the
		// FetchGameInfo chain starting at banner 0.
		if(!alreadyDone){
			SpawnLoaders();
			gamesLanding =new List<KeyValuePair<HouseAdInfo,int>>();
			gamesSmall= new List<KeyValuePair<HouseAdInfo,int>>();
			VgHouseAdsManager.LoadMoreGamesBannerAndProcess(0,
				FetchGameInfo);   
		}
		else
		{
			StartCoroutine(AutoSwitch());
			UpdateLandingImage();
			UpdateSmallImages();
		}
		
	}

	void FetchGameInfo(HouseAdInfo info,int index)
	{
		// The callback can arrive after the popup is destroyed, and a destroyed Unity object
		// compares equal to null.
		if(this == null)
			return;
		if(info != null)
		{
			// Each accepted entry requests the next index. The chain continues while either list
			// has room, so entries of a kind whose list is already full are dropped.
			if(gamesSmall.Count<4 || gamesLanding.Count < maxPinsLanding){
				if(info.featured )
				{
					if(gamesLanding.Count < maxPinsLanding)
						gamesLanding.Add(new KeyValuePair<HouseAdInfo,int>(info,index));
				}
				else if(   	 gamesSmall.Count<4 )
				{
					gamesSmall.Add(new KeyValuePair<HouseAdInfo,int>(info,index));	
				}
				VgHouseAdsManager.LoadMoreGamesBannerAndProcess(index+1,
					FetchGameInfo);   
				return;
			}
		}
		{
			// Reached when the chain ends or both lists are full.
			// Marks the static cache ready, which also lets PinTapped start responding.
			alreadyDone=true;

			StartCoroutine(AutoSwitch());
			CleanLoaders(0,true);
			UpdateLandingImage();
			UpdateSmallImages();
		}
	}

	void SetupPins(int amount)
	{
		// With 3 pins, pins 0 and 4 are hidden and pins 1 to 3 become the new arrays with sibling
		// indices 0 to 2. PinTapped's sibling-index lookup then maps them to landing entries 0 to
		// 2.
		if(amount == 3)
		{
			maxPinsLanding =3;
			PinsOn[0].SetActive(false);
			PinsOff[0].SetActive(false);
			PinsOn[4].SetActive(false);
			PinsOff[4].SetActive(false);

			GameObject[] newOn = new GameObject[amount];
			GameObject[] newOff = new GameObject[amount];

			for(int i=0;i<amount;i++)
			{
				newOn[i] = PinsOn[i+1];
				newOn[i].transform.SetSiblingIndex(i);
				newOff[i] = PinsOff[i+1];
				newOff[i].transform.SetSiblingIndex(i);
			}
			currentPin=-99;

			PinsOn=newOn;
			PinsOff=newOff;
		}
		else if(amount <=1)
		{
			// With one pin or fewer, the landing banner stays on entry 0, all pins are hidden and
			// the AutoSwitch loop stops.
			doCountTime=false;
			maxPinsLanding =1;
			currentPin=0;
			foreach(GameObject go in PinsOn)
			{
				go.SetActive(false);
			}
			foreach(GameObject go in PinsOff)
			{
				go.SetActive(false);
			}
		}
		else
		{
			maxPinsLanding=5;
		}
	}

	void SpawnLoaders()
	{
		// One loading placeholder is parented under each marker; CleanLoaders removes them all
		// when fetching ends.
		SpawnedLoader = new GameObject[WhereLoadersNeedsToBeAt.Length];
		int max = WhereLoadersNeedsToBeAt.Length;
		for(int i=0;i<max;i++)
		{
			SpawnedLoader[i]= Instantiate(LoadingPrefab,WhereLoadersNeedsToBeAt[i].position,Quaternion.identity,WhereLoadersNeedsToBeAt[i]);
		}
	}

	void CleanLoaders(int id, bool all=false)
	{
		if(!all)
		{
			Debug.Log("Remove Single "+ id);
			if(SpawnedLoader[id] != null) Destroy(SpawnedLoader[id].gameObject);
		}
		else
		{
			Debug.Log("Remove ALL");
			foreach(GameObject go in SpawnedLoader)
			{
				if(go != null)
					Destroy(go);
			}
		}
	}

	void SetupButtons()
	{
		int max = SmallImage.Length;
		// Small buttons are wired only when the first one is assigned. Each handler captures its
		// own button through thisButton.
		if(SmallButton[0] != null)
		{
			for(int i=0;i<max;i++)
			{
				UIButton thisButton = SmallButton[i];
				EventDelegate.Set(SmallButton[i].onClick, delegate {
					ButtonClicked(thisButton);
				});
			}
		}
		EventDelegate.Set(LandingButton.onClick, delegate {
			ButtonClicked(LandingButton);
		});
	}

	void UpdateLandingImage()
	{
		if(gamesLanding != null && currentPin < gamesLanding.Count)
		{
			LoadGame(gamesLanding[currentPin].Key,LandingImage);
		}
		Flashes[0].ResetToBeginning();
		Flashes[0].PlayForward();
	}

	void UpdateSmallImage(int i)
	{
		if(gamesSmall != null)
		{
			LoadGame(gamesSmall[i].Key,SmallImage[i]);
			Flashes[i+1].ResetToBeginning();
			Flashes[i+1].PlayForward();
		}
	}

	void UpdateSmallImages()
	{
		if(gamesSmall != null)
		{
			Debug.Log(gamesSmall.Count+" COUNT OF SMALL IMAGES");
			for(int i=0;i<gamesSmall.Count;i++)
			{
				LoadGame(gamesSmall[i].Key,SmallImage[i]);
				Flashes[i+1].ResetToBeginning();
				Flashes[i+1].PlayForward();
			}
		}
	}

	void LoadGame(HouseAdInfo info,UITexture img)
	{
		if(info == null)
		{
			return;
		}

		img.mainTexture = info.bannerimg;

	}

	public void ButtonClicked(UIButton UI_button)
	{
		int index = 0;
		// Small buttons map to sibling index + 1, so the button at sibling 1 opens gamesSmall[1].
		// The landing button is index 0 and opens the current pin's entry.
		if(UI_button!=LandingButton)
			index = UI_button.transform.GetSiblingIndex()+1;
		// Clicks on slots with no loaded entry, or on the landing banner before a pin is chosen,
		// are ignored.
		if(index == 0 && (currentPin < 0 || currentPin >= gamesLanding.Count))
			return;
		if(index > gamesSmall.Count)
			return;

		switch(index)
		{
		case 0:
			KeyValuePair<HouseAdInfo,int> info = gamesLanding[currentPin];
			OpenLink(info.Key);
			Debug.Log(index +" "+ currentPin);
			break;
		case 1:
			KeyValuePair<HouseAdInfo,int> info1 = gamesSmall[index-1];
			OpenLink(info1.Key);
			Debug.Log(index);
			break;
		case 2:
			KeyValuePair<HouseAdInfo,int> info2 = gamesSmall[index-1];
			OpenLink(info2.Key);
			Debug.Log(index);
			break;
		case 3:
			KeyValuePair<HouseAdInfo,int> info3 = gamesSmall[index-1];
			OpenLink(info3.Key);
			Debug.Log(index);
			break;
		case 4:
			KeyValuePair<HouseAdInfo,int> info4 = gamesSmall[index-1];
			OpenLink(info4.Key);
			Debug.Log(index);
			break;
		default:
			OpenLink(gamesSmall[index-1].Key);
			Debug.Log(index);
			break;
		}
	
	}

	void OpenLink( HouseAdInfo info)
	{
		StartCoroutine (OpenLinkCoroutine (info));
	}

	IEnumerator OpenLinkCoroutine(HouseAdInfo info){
		// Reports the click with spot, ad, package and device ids, then waits for the request to
		// finish before opening the link and closing.
		string url = VgHouseAdsManager.baseurl + "/loadbanner.php?clicked=1&spotid=" + info.spotId +
			"&adid=" + info.adId +
			"&bid=" + info.packageName +
			"&deviceid=" + FCMBridge.googleAdId; 
		
		using(WWW www = new WWW(url))
		{
			yield return www;
		}
		
		Application.OpenURL(info.blink);

		Close ();
	}

	IEnumerator AutoSwitch()
	{
		if(maxPinsLanding<=1) 
			yield break;

		ToPin(0);
		float step=0.1f;
		// Ticks every 0.1 s, so the default 4 s delay advances the pin after about 40 ticks.
		// PinTapped resets localTimer on every pin change.
		do{
			yield return new WaitForSeconds(step);
			localTimer+=step;
			if(localTimer >= LandingSwitchDelay)
			{
				NextPin();
				localTimer=0;
			}
		}while(doCountTime);
	}

	void NextPin()
	{
		ToPin(currentPin+1);
	}

	void ToPin(int id)
	{
		// Wraps past the last pin back to the first.
		if(id >= PinsOn.Length)
			id=0;
		PinTapped(PinsOn[id]);
	}

	public void PinTapped(GameObject obje)
	{
		// Ignored until the fetch chain has finished and set alreadyDone.
		if(!alreadyDone) return;
		int paramIdx = obje.transform.GetSiblingIndex();
		
		localTimer=0;
		
		if(paramIdx == currentPin)
			return;
		currentPin = paramIdx;
		
		UpdateLandingImage();
		Flashes[0].ResetToBeginning();
		Flashes[0].PlayForward();

		for(int i=0;i<PinsOn.Length;i++)
		{
			if(i==paramIdx)
			{
				PinsOn[i].SetActive(true);
			}
			else
				PinsOn[i].SetActive(false);				
		}

	}


}

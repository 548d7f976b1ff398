/*
 * Shows the invite button that matches the current login partner and remembers it as the popup's
 * autofocus target. SyncInviteButton hides every partner button and binds them all, plus the main
 * InviteButton, to the same callback. When friends are supported it then swaps the main button for
 * the partner one. SetAutoFocus and SetButtonPositionAndEnable act on the button it chose.
 */
using UnityEngine;

public class InviteButtons : MonoBehaviour {
	
	public UIButton InviteButton;
	public UIButton InviteButtonFb;
	public UIButton InviteButtonOk;
	public UIButton InviteButtonGoogle;
	public UIButton InviteButtonVK;
	public UIButton InviteButtonKakao;
	internal EventDelegate.Callback InviteAction;
	GameObject autoFocusButton;
	
	internal void SyncInviteButton(EventDelegate.Callback inviteFunction)
	{
		InviteAction = inviteFunction;
		
		if(InviteButtonFb!=null)
		{
			NGUITools.SetActive(InviteButtonFb.gameObject,false);
			// EventDelegate.Set replaces any earlier delegates, so repeated syncs leave a single
			// callback on each button.
			EventDelegate.Set(InviteButtonFb.onClick,inviteFunction);
		}
		
		if(InviteButtonOk!=null)
		{
			NGUITools.SetActive(InviteButtonOk.gameObject,false);
			EventDelegate.Set(InviteButtonOk.onClick,inviteFunction);
		}
		
		if(InviteButtonGoogle!=null)
		{
			NGUITools.SetActive(InviteButtonGoogle.gameObject,false);
			EventDelegate.Set(InviteButtonGoogle.onClick,inviteFunction);
		}
		
		if(InviteButtonVK!=null)
		{
			NGUITools.SetActive(InviteButtonVK.gameObject,false);
			EventDelegate.Set(InviteButtonVK.onClick,inviteFunction);
		}
		
		if(InviteButtonKakao!=null)
		{
			NGUITools.SetActive(InviteButtonKakao.gameObject,false);
			EventDelegate.Set(InviteButtonKakao.onClick,inviteFunction);
		}
		
		if(InviteButton!=null)
		{
			NGUITools.SetActive(InviteButton.gameObject,true);
			EventDelegate.Set(InviteButton.onClick,inviteFunction);
		}
		
		// deactivate all other buttons
		// activate correct invite button
		if(Friends.IsFriendsSupported())
		{
		    switch(Auth.GetCurrentPartnerKind())
		    {
		        case PartnerKind.Vk:
		            EnableInviteButton(InviteButtonVK);
		            break;
		        case PartnerKind.Ok:
		        case PartnerKind.OkAndroid:
		            EnableInviteButton(InviteButtonOk);
		            break;
		        case PartnerKind.GooglePlus:
		            EnableInviteButton(InviteButtonGoogle);
		            break;
		        case PartnerKind.Kakao:
		        case PartnerKind.KakaoUnauthorized:
		            EnableInviteButton(InviteButtonKakao);
		            break;
		        case PartnerKind.Facebook:
		            EnableInviteButton(InviteButtonFb);
		            break;
		        // Any partner kind not listed above gets the Facebook button.
		        default:
					EnableInviteButton(InviteButtonFb);
		            break;
		    }
		}
		else
		{
			// Without friends support no invite button stays visible, and autoFocusButton keeps
			// whatever value it had before.
			DisableMainInviteButton();
		}
	}
	
	void EnableInviteButton(UIButton newInviteButton)
	{
	    if(newInviteButton!=null)
	    {
	        autoFocusButton = newInviteButton.gameObject;
	        NGUITools.SetActive(autoFocusButton,true);
	        DisableMainInviteButton();
	    }
	    else
	    {
	        // When the partner button is not assigned, the main button stays visible and becomes
	        // the focus target.
	        autoFocusButton = InviteButton.gameObject; // backup
	    }
	}
	
	void DisableMainInviteButton()
	{
	    if(InviteButton!=null)
	    {
	        NGUITools.SetActive(InviteButton.gameObject,false);
	    }
	}
	
	public static InviteButtons Generate(GameObject go, UIButton inviteButton , EventDelegate.Callback inviteAction)
	{
		// Adds the component at runtime and sets only the main button and the action;
		// SyncInviteButton is not called here.
		Debug.LogError("No invite button present:"+go.name,go);
		InviteButtons inviteButtonsInstance = go.AddComponent<InviteButtons>();
		inviteButtonsInstance.InviteButton = inviteButton;
		inviteButtonsInstance.InviteAction = inviteAction;
		return inviteButtonsInstance;
	}
	

	public void SetAutoFocus (IngamePopupGeneral ingamePopup)
	{
		if(autoFocusButton!=null)
		{
			ingamePopup.SetAutoFocusButton(autoFocusButton);
			AutoFocusButton.Set(autoFocusButton);
		}
	}

	public void SetButtonPositionAndEnable(Vector3 getPosition)
	{
		// Needs SyncInviteButton to have picked a button first, because autoFocusButton is used
		// here without a check.
		autoFocusButton.transform.localPosition = getPosition;
		NGUITools.SetActive(autoFocusButton, true);
	}
}

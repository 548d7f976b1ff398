/*
 * Asks the player to accept two agreements before continuing and remembers the acceptance in
 * Prefs. PopupExists is false when the config lacks the flag, the agreement was already accepted,
 * or no popup is loaded, and then ShowPopup calls Accepted at once. Otherwise Done only succeeds
 * when both toggles are on, and Accepted then runs the callback and saves the flag.
 */
using System;

public class UserAgreementPopup : IngamePopup
{
	public UIButton doneButton;
	public UIButton readMore1Button;
	public UIButton readMore2Button;
	public UIToggle toggle1;
	public UIToggle toggle2;
	
	private System.Action onAgreeAction;

	public static bool PopupExists()
	{
		if(!The.config.HasFlag(Flag.HasUserAgreementPopup))
			return false;
		
		// A stored 1 means the agreement was accepted earlier, so the popup is never shown again.
		if (Prefs.GetInt(PrefsKind.userAgreementAccepted, 0) == 1)
		{
			return false;
		}
		
		return PopupManager.PopupExists(typeof(UserAgreementPopup));
	}

	public static void ShowPopup(System.Action onAgreeAction = null)
	{
		if (PopupExists())
		{
			UserAgreementPopup popup = (UserAgreementPopup)PrefabLibrary.GetPreloadedPopup(typeof(UserAgreementPopup));
			popup.Init(onAgreeAction);
			popup.StartAnimation();
		}
		else
		{
			Accepted(onAgreeAction);
		}
	}

	private void Init(System.Action newOnAgreeAction)
	{
		EventDelegate.Set(toggle1.onChange, delegate {Toggle();});
		EventDelegate.Set(toggle2.onChange, delegate { Toggle(); });
		onAgreeAction = newOnAgreeAction;
		EventDelegate.Set(doneButton.onClick, delegate {Check();});
		EventDelegate.Set(readMore1Button.onClick, delegate {OpenLink1();});
		EventDelegate.Set(readMore2Button.onClick, delegate {OpenLink2();});
	}

	private void OpenLink1()
	{
		Utils.OpenURL("http://static.publisher.example/game/terms.php");
	}

	private void OpenLink2()
	{
		// The privacy link depends on a config flag.
		if(The.config.HasFlag(Flag.AvocadoSupport))
		{
			Utils.OpenURL("http://static.publisher.example/game/privacy.php");
		}
		else
		{
			Utils.OpenURL("http://www.studio.example/about-us/privacy-policy/");
		}
	}

	/// <summary>
	/// Done stays enabled only while both toggles are checked.
	/// </summary>
	private void Toggle()
	{
		if (toggle1.value && toggle2.value)
		{
			UIUtils.SetEnabled(doneButton, true);
		}
		else
		{
			UIUtils.SetEnabled(doneButton, false);
		}
	}

	private void Check()
	{
		if (toggle1.value && toggle2.value)
		{
			Accepted(onAgreeAction);
			Close();
		}
		else
		{
			// If the check fails, Done is disabled again and a warning popup is shown.
			UIUtils.SetEnabled(doneButton, false);
			SmallItemPopup.ShowPopup(Icons.Warning, "You have to accept rules first!", null);
		}
	}

	private static void Accepted(System.Action onAgreeAction)
	{
		if (onAgreeAction != null)
		{
			onAgreeAction.Invoke();
		}
		// The callback runs before the flag is saved, and the flag is written even when there is
		// no callback.
		Prefs.SetInt(PrefsKind.userAgreementAccepted, 1);
		Prefs.Save();
	}
}

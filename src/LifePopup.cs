/*
 * Out-of-lives popup whose buy buttons are each given this popup in ManualStart. ShowPopup shows a
 * copy of the registered prefab, or only logs a warning when none is registered.
 */
using System.Collections.Generic;

/// <summary>
/// Out of lives: buy lives for rubies, or unlimited lives.
/// </summary>
public class LifePopup : IngamePopup
{
	public BuyLivesButton buyLivesButton;
	public List<BuyUnlimitedLivesButton> buyUnlimitedLivesButtons = new List<BuyUnlimitedLivesButton>();

	/// <summary>
	/// buyLivesButton may be unset, but every entry in the unlimited-lives list must be non-null.
	/// </summary>
	protected override void ManualStart()
	{
		if (buyLivesButton != null)
		{
			buyLivesButton.SetPopup(this);
		}
		foreach (BuyUnlimitedLivesButton button in buyUnlimitedLivesButtons)
		{
			button.SetPopup(this);
		}
	}

	public static void ShowPopup()
	{
		if (!PopupManager.PopupExists(typeof(LifePopup)))
		{
			UnityEngine.Debug.LogWarning("LifePopup not found!");
			return;
		}
		PrefabLibrary.GetPreloadedPopup(typeof(LifePopup)).StartAnimation();
	}
}

/// <summary>
/// Out of lives: buy lives, or the premium account with unlimited lives.
/// </summary>
public class LifeAndPremiumPopup : LifePopup
{
	public BuyVipButton buyVipButton;

	protected override void ManualStart()
	{
		base.ManualStart();
		if (buyVipButton != null)
		{
			buyVipButton.SetPopup(this);
		}
	}

	public new static void ShowPopup()
	{
		if (!PopupManager.PopupExists(typeof(LifeAndPremiumPopup)))
		{
			LifePopup.ShowPopup();
			return;
		}
		PrefabLibrary.GetPreloadedPopup(typeof(LifeAndPremiumPopup)).StartAnimation();
	}
}

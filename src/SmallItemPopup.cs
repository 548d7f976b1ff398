using System;

/// <summary>
/// A confirm popup with an icon and a header: an item received, a warning, a question about a
/// gift. The short forms show an icon and a text and run onClose when closed.
/// </summary>
public class SmallItemPopup : ConfirmPopup
{
	public UISprite icon;
	public UILabel header;

	public static void ShowPopup(Icons icon, string text, Action onClose = null)
	{
		Show(typeof(SmallItemPopup), IconsHelper.Get(icon), null, text, null, null, null, onClose);
	}

	public static void ShowPopup(string spriteName, string text, Action onClose)
	{
		Show(typeof(SmallItemPopup), spriteName, null, text, null, null, null, onClose);
	}

	public static void ShowPopup(string spriteName, string header, string text, string okText = null, Action onOk = null, string cancelText = null, Action onCancel = null)
	{
		Show(typeof(SmallItemPopup), spriteName, header, text, okText, onOk, cancelText, onCancel);
	}

	internal static SmallItemPopup Show(Type type, string spriteName, string header, string text, string okText, Action onOk, string cancelText, Action onCancel)
	{
		SmallItemPopup popup = (SmallItemPopup)Create(type, text, okText, onOk, cancelText, onCancel);
		if (popup == null)
		{
			return null;
		}
		if (popup.icon != null && !string.IsNullOrEmpty(spriteName))
		{
			popup.icon.spriteName = spriteName;
		}
		SetText(popup.header, header);
		popup.StartAnimation();
		return popup;
	}

	/// <summary>
	/// A bonus popup: the reward's icon and its name with the amount ("5 Rubies").
	/// </summary>
	internal static SmallItemPopup ShowReward(Type type, BonusResponse bonusResponse, Action onClose)
	{
		return Show(type, RewardHelper.GetRewardSpriteName(bonusResponse), null, RewardHelper.GetRewardName(bonusResponse), null, null, null, onClose);
	}
}

/*
 * Extends the sale popup with a rewards label, filled after the base setup with one line per
 * reward of the offer.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The sale popup of a pack of rewards, one line per reward ("2000 Rubies").
/// </summary>
public class StarterPackPopup : SpecialOfferPopup
{
	public UILabel rewardsLabel;

	public new static Action ShowTestPopup = () => ShowPopup(GuiTestUtils.GetRandomStarterPack(), GuiTestUtils.GetRandomSpecialOfferDuration());

	public new static void ShowPopup(OfferData offer, Func<float> syncSpecialOfferDuration)
	{
		Show(typeof(StarterPackPopup), offer, syncSpecialOfferDuration);
	}

	protected override void SetOffer(OfferData offer, Func<float> syncSpecialOfferDuration)
	{
		base.SetOffer(offer, syncSpecialOfferDuration);
		// Without a label or a rewards list, the label is left untouched.
		if (rewardsLabel != null && offer.rewards != null)
		{
			List<string> lines = new List<string>();
			foreach (Reward reward in offer.rewards)
			{
				// The amount, a space and the localized reward type name; Trim drops the space
				// when the amount text is empty.
				lines.Add((RewardHelper.GetRewardAmount(reward.rewardType, reward.amount) + " " + Localization.Get(reward.rewardType.ToString())).Trim());
			}
			rewardsLabel.text = string.Join("\n", lines.ToArray());
		}
	}
}

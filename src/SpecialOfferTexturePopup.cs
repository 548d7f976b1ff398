/*
 * Adds the offer's picture to the base sale popup; its new static ShowPopup and ShowTestPopup hide
 * the base ones and open this popup type instead.
 */
using System;

/// <summary>
/// The sale popup that shows the offer's downloaded picture.
/// </summary>
public class SpecialOfferTexturePopup : SpecialOfferPopup
{
	public UITexture image;

	public new static Action ShowTestPopup = () => ShowPopup(GuiTestUtils.GetRandomSpecialTextureOffer(), GuiTestUtils.GetRandomSpecialOfferDuration());

	public new static void ShowPopup(OfferData offer, Func<float> syncSpecialOfferDuration)
	{
		Show(typeof(SpecialOfferTexturePopup), offer, syncSpecialOfferDuration);
	}

	protected override void SetOffer(OfferData offer, Func<float> syncSpecialOfferDuration)
	{
		// The base labels, timer and buy button are set up first.
		base.SetOffer(offer, syncSpecialOfferDuration);
		if (image != null)
		{
			image.mainTexture = offer.Image;
		}
	}
}

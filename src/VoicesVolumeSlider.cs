/*
 * These overrides point the shared volume slider behaviour at the voice channel: toggling, setting
 * the level and refreshing the display all go through SoundUtils, and the icon and slider read
 * back the current mute state and volume.
 */
using UnityEngine;

public class VoicesVolumeSlider : AbstractVolumeSlider
{
	public UIProgressBar slider;
	public UIButton voicesToggleButton;

	/// <summary>
	/// Falls back to a UIButton on this object after the base defaults.
	/// </summary>
	internal override void DefaultFill()
	{
		base.DefaultFill();
		// Only an unassigned button is replaced, so one set in the inspector is kept.
		if (voicesToggleButton == null)
		{
			voicesToggleButton = GetComponent<UIButton>();
		}
	}

	protected override void ToggleVolume()
	{
		SoundUtils.ToggleVoices();
	}

	protected override void SyncIcon()
	{
		if (voicesToggleButton != null)
		{
			SdUtils.SetSpriteName(voicesToggleButton.transform, SoundUtils.IsVoicesMuted() ? "voices-off" : "voices-on");
		}
	}

	protected override void SyncSliderValues()
	{
		// Without a slider, only the icon follows the voice settings.
		if (slider != null)
		{
			slider.value = SoundUtils.GetVoicesVolume();
		}
	}

	protected override void SetVolume(float volume)
	{
		SoundUtils.SetVoicesVolume(volume);
	}

	public override UIProgressBar GetSlider()
	{
		return slider;
	}

	public override void SetSlider(UIProgressBar aSlider)
	{
		slider = aSlider;
	}

	public override UIButton GetToggleButton()
	{
		return voicesToggleButton;
	}
}

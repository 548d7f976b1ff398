/*
 * Sound-effects variant of AbstractVolumeSlider: toggling calls SoundUtils.ToggleSound, and the
 * toggle button shows sound-on or sound-off according to mute state. When a VolumeSettings
 * instance exists, the slider shows the stored sound volume multiplied by its sound factor, and
 * SetVolume divides that factor back out before storing.
 */
using UnityEngine;

public class GenericVolumeSlider : AbstractVolumeSlider
{
    public UIProgressBar slider;
    public UIButton soundToggleButton;

    internal override void DefaultFill()
    {
        base.DefaultFill();
        if (soundToggleButton == null)
        {
            soundToggleButton = GetComponent<UIButton>();
        }
    }
    protected override void ToggleVolume()
    {
        SoundUtils.ToggleSound();
    }
    void SyncVisibility()
    {
    }
    void OnEnable()
    {
        Sync();
    }
    protected override void SyncSliderValues()
    {
        if (slider != null)
        {
            slider.value = SoundUtils.GetSoundsVolume();
            if (VolumeSettings.Instance)
                slider.value *= VolumeSettings.Instance.GetSoundVolume();
        }
    }
    /// <summary>
    /// With a stored 0.8 and a factor of 0.5 the slider reads 0.4. Moving it to 0.3 stores 0.6,
    /// while 0.7 would give 1.4, clamped to 1. A zero factor skips the division, so the raw value
    /// is stored.
    /// </summary>
    protected override void SetVolume(float volume)
    {
        if (VolumeSettings.Instance && VolumeSettings.Instance.GetSoundVolume() > 0f)
            volume = Mathf.Clamp01(volume / VolumeSettings.Instance.GetSoundVolume());
        SoundUtils.SetSoundsVolume(volume);
    }
    protected override void SyncIcon()
    {
        if (GetToggleButton()!=null)
        {
            if (!SoundUtils.IsSoundMuted())
            {
                SdUtils.SetSpriteName(soundToggleButton.transform, "sound-on");
            }
            else
            {
                SdUtils.SetSpriteName(soundToggleButton.transform, "sound-off");
            }
        }
    }
    public override UIProgressBar GetSlider()
    {
        return (slider);
    }
    public override void SetSlider(UIProgressBar aSlider)
    {
        slider = aSlider;
    }
    public override UIButton GetToggleButton()
    {
        return(soundToggleButton);
    }    
}

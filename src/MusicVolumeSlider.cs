/*
 * Music variant of AbstractVolumeSlider: the toggle calls SoundUtils.ToggleMusic, and the toggle
 * button shows music-on or music-off according to mute state. Volumes are stored through
 * SoundUtils.SetMusicVolume. DefaultFill runs base.DefaultFill, then falls back to a UIButton on
 * the same object.
 */
using UnityEngine;

public class MusicVolumeSlider : AbstractVolumeSlider
{
    public UIProgressBar slider;
    public UIButton musicToggleButton;

    internal override void DefaultFill()
    {
        base.DefaultFill();
        if(musicToggleButton==null){
        musicToggleButton = GetComponent<UIButton>();
        }
    }

    protected override void ToggleVolume()
    {
        SoundUtils.ToggleMusic();
    }
    protected override void SyncIcon()
    {
        if (musicToggleButton != null)
        {
            if (!SoundUtils.IsMusicMuted())
            {
                SdUtils.SetSpriteName (musicToggleButton.transform, "music-on");
            }
            else
            {
                SdUtils.SetSpriteName (musicToggleButton.transform, "music-off");
            }
        }
    }
    /// <summary>
    /// Receives the slider value as shown, scaled by VolumeSettings' music volume (see
    /// SyncSliderValues), and stores it unscaled.
    /// </summary>
    protected override void SetVolume(float volume)
    {
        // For example, with a music factor of 0.5, a slider value of 0.3 stores 0.6 and 0.7 stores
        // 1 after clamping. A zero factor or missing VolumeSettings stores the value unchanged.
        if (VolumeSettings.Instance && VolumeSettings.Instance.GetMusicVolume() > 0f)
            volume = Mathf.Clamp01(volume / VolumeSettings.Instance.GetMusicVolume());
        SoundUtils.SetMusicVolume(volume);
    }
    public override UIProgressBar GetSlider()
    {
        return(slider);
    }
    public override void SetSlider(UIProgressBar aSlider)
    {
        slider=aSlider;
    }
    public override UIButton GetToggleButton()
    {
        return(musicToggleButton);
    }    
}

/*
 * Base for a volume slider with an optional mute toggle. Subclasses supply the slider, the button
 * and how volume is stored. Awake wires both controls so that each click or slider change writes
 * the new setting and then calls Sync to redraw the icon and slider values. Sync also runs on
 * enable, so a reopened panel shows changes made elsewhere.
 */
using UnityEngine;

public abstract class AbstractVolumeSlider : MonoBehaviour
{
    public abstract UIProgressBar GetSlider();
    public abstract void SetSlider(UIProgressBar aSlider);

    public abstract UIButton GetToggleButton();
    protected abstract void ToggleVolume();
    
    protected abstract void SyncIcon();
    protected abstract void SetVolume(float volume);

    /// <summary>
    /// Falls back to a UIProgressBar on the same GameObject when the subclass has none assigned.
    /// Awake calls this before wiring events, so the slider lookup below sees the fallback.
    /// </summary>
    internal virtual void DefaultFill()
    {
        if (GetSlider() == null)
        {
            SetSlider(GetComponent<UIProgressBar>());
        }
    }

    void Awake()
    {
        DefaultFill();

        if (GetToggleButton() != null)
        {
            // EventDelegate.Set replaces any earlier handlers on the list, so handlers do not
            // stack.
            EventDelegate.Set(GetToggleButton().onClick, delegate ()
                {
                    ToggleVolume();
                    Sync();
                });
        }

        if (GetSlider() != null)
        {
            EventDelegate.Set(GetSlider().onChange, OnMusicVolumeChange);
        }
        
        Sync();
    }

    void SyncVisibility()
    {
    }

	internal void Sync() 
	{
        SyncVisibility();
		SyncIcon();
		SyncSliderValues();
	}

	void OnEnable()
    {
        Sync();
    }	
	
	/// <summary>
	/// Shows music volume times VolumeSettings' music volume when that exists; 0.8 and 0.5 show
	/// 0.4. Sliders of another volume show their own.
	/// </summary>
	protected virtual void SyncSliderValues()
	{
		if (GetSlider() != null)
		{
			GetSlider().value = SoundUtils.GetMusicVolume();
			
			if (VolumeSettings.Instance)
			{
				GetSlider().value *= VolumeSettings.Instance.GetMusicVolume();
			}
		}
	}
	

    private void OnMusicVolumeChange()
    {
        // NGUI sets UIProgressBar.current only while the onChange callback runs, so this reads the
        // slider that fired.
        float value = UIProgressBar.current.value;
        SetVolume(value); 
        Sync();
    }
}

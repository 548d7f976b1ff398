/*
 * Plays an AudioSource with randomized volume and pitch, scaled by a category volume. Play picks
 * values inside the configured ranges, then PlayPrivate multiplies the volume by the global
 * setting for soundType and starts playback. FadeIn and FadeOut are coroutines that ramp the
 * volume and must be run through StartCoroutine.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof (AudioSource))]
public class SoundSettings : MonoBehaviour
{
	private AudioSource source;
	
	[Header("Sound type (different volume settings will be applied)")]
	public SoundEffectType soundType = SoundEffectType.Sounds;
	
	[Header("Volume min and max [0..1]")]
	public float volumeMin = 0.5f;
	public float volumeMax = 1.0f;
	
	[Header("Pitch min and max")]
	public float pitchMin = 0.75f;
	public float pitchMax = 1.5f;
	
	/// <summary>
	/// Multiplies the randomized pitch; a new value takes effect on the next Play.
	/// </summary>
	private float pitchModifier = 1.0f;
    
    // Use this for initialization
    void Awake ()
    {
	    source = GetComponent<AudioSource>();
	    if (source == null)
	    {
		    Logger.e("SoundSettings: no AudioSource for " + name);
	    }
    }
	
	//play sound. trigger this when event occurs
	public void Play()
	{
		Logger.d("Play: " + name);
		
		if (source == null)
		{
			Logger.e("SoundSettings: source is null");
			return;
		}
		
		if (source.clip == null)
		{
			Logger.e("SoundSettings: source.clip is null");
			return;
		}

		//randomize volume and pitch
		if (volumeMin < volumeMax)
		{
			source.volume = Random.Range(volumeMin, volumeMax);
		}
		else
		{
			source.volume = volumeMax;
		}
		if (pitchMin < pitchMax)
		{
			// E.g. a random 1.2 with modifier 2 gives pitch 2.4.
			source.pitch = Random.Range(pitchMin, pitchMax) * pitchModifier;
		}
		else
		{
			source.pitch = pitchMax  * pitchModifier;
		}

		PlayPrivate();
	}
	
	//stop sund. trigger this when event occurs
	public void Stop()
    {
	    if (source == null)
	    {
		    return;
	    }
	    source.Stop();
    }

	//fade in sund. trigger this when event occurs
	public IEnumerator FadeIn(float speed=0.8f)
	{
		if (source == null)
		{
			yield break;
		}
		
		source.Stop();
		Play();

		// Play has already applied randomization and category volume, so this is the level to fade
		// up to.
		float targetVolume = source.volume;
		source.volume = 0.0f;

		// Guards against zero or negative speed, which would keep the loop from finishing.
		if (speed <= double.Epsilon)
		{
			speed = 0.01f;
		}

		float t = source.volume;
		while (t < targetVolume)
		{
			t += speed * Time.deltaTime;
			source.volume = t;
			yield return null;
		}
		// The last step usually overshoots, so snap to the target; e.g. target 0.4 at speed 0.8
		// takes about half a second.
		source.volume = targetVolume;
	}

	public IEnumerator FadeOut(float speed=0.8f)
	{
		if (source == null)
		{
			yield break;
		}
		
		if (!source.isPlaying)
		{
			yield break;
		}
		
		if (speed <= double.Epsilon)
		{
			speed = 0.01f;
		}

		float t = source.volume;
		while (t > 0.0f)
		{
			t -= speed * Time.deltaTime;
			source.volume = t;
			yield return null;
		}
		source.Stop();
	}

	void PlayPrivate()
	{
		float soundVolume = 1;
		
		// Voices use only the SoundUtils value; Music and Sounds also apply the VolumeSettings
		// modifier when an instance is available. E.g. volume 0.8, SoundUtils 0.5 and modifier 1
		// give 0.4.
		switch (soundType)
		{
			case SoundEffectType.Music:
				soundVolume = SoundUtils.GetMusicVolume();
				if(VolumeSettings.Instance)
				{
					soundVolume *= VolumeSettings.Instance.GetMusicVolume();
				}
				break;
		
			case SoundEffectType.Sounds:
				soundVolume = SoundUtils.GetSoundsVolume();
				if(VolumeSettings.Instance)
				{
					soundVolume *= VolumeSettings.Instance.GetSoundVolume();
				}
				break;
			
			case SoundEffectType.Voices:
				soundVolume = SoundUtils.GetVoicesVolume();
				break;
		}
		
		source.volume *= soundVolume;
		source.Play();
	}

	public void SetPitchModifier(float pitchModifier)
	{
		this.pitchModifier = pitchModifier;
	}
}

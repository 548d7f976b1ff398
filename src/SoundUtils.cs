using UnityEngine;

/// <summary>
/// The player's volumes of music, sounds and voices (0..1) with a mute switch each, kept in
/// PlayerPrefs. A muted group reads as volume 0; unmuting brings the stored volume back.
/// </summary>
public static class SoundUtils
{
	const string MusicKey = "MusicVolume";
	const string SoundsKey = "SoundsVolume";
	const string VoicesKey = "VoicesVolume";

	private static AudioSource soundSource;

	public static float GetMusicVolume()
	{
		return GetVolume(MusicKey);
	}

	public static void SetMusicVolume(float volume)
	{
		SetVolume(MusicKey, volume);
		Music.UpdateVolume();
	}

	public static bool IsMusicMuted()
	{
		return IsMuted(MusicKey);
	}

	public static void ToggleMusic()
	{
		ToggleMute(MusicKey);
		Music.UpdateVolume();
	}

	public static float GetSoundsVolume()
	{
		return GetVolume(SoundsKey);
	}

	public static void SetSoundsVolume(float volume)
	{
		SetVolume(SoundsKey, volume);
	}

	public static bool IsSoundMuted()
	{
		return IsMuted(SoundsKey);
	}

	public static void ToggleSound()
	{
		ToggleMute(SoundsKey);
	}

	public static float GetVoicesVolume()
	{
		return GetVolume(VoicesKey);
	}

	public static void SetVoicesVolume(float volume)
	{
		SetVolume(VoicesKey, volume);
	}

	public static bool IsVoicesMuted()
	{
		return IsMuted(VoicesKey);
	}

	public static void ToggleVoices()
	{
		ToggleMute(VoicesKey);
	}

	public static void PlaySound(AudioClip clip)
	{
		PlaySound(clip, 1f);
	}

	/// <summary>
	/// Plays the clip once, over other sounds, at volume times the sounds volume (and the
	/// VolumeSettings modifier when there is one).
	/// </summary>
	public static void PlaySound(AudioClip clip, float volume)
	{
		if (clip == null || IsSoundMuted())
		{
			return;
		}
		if (soundSource == null)
		{
			var go = new GameObject("_Sounds");
			Object.DontDestroyOnLoad(go);
			soundSource = go.AddComponent<AudioSource>();
		}
		float scale = GetSoundsVolume();
		if (VolumeSettings.Instance)
		{
			scale *= VolumeSettings.Instance.GetSoundVolume();
		}
		soundSource.PlayOneShot(clip, volume * scale);
	}

	static float GetVolume(string key)
	{
		return IsMuted(key) ? 0f : PlayerPrefs.GetFloat(key, 1f);
	}

	/// <summary>
	/// Volume 0 mutes the group; any other volume unmutes it. A muted group's 0 (its slider showing
	/// the mute) keeps the stored volume for unmuting.
	/// </summary>
	static void SetVolume(string key, float volume)
	{
		volume = Mathf.Clamp01(volume);
		if (volume <= 0f && IsMuted(key))
		{
			return;
		}
		PlayerPrefs.SetFloat(key, volume);
		PlayerPrefs.SetInt(key + "Muted", volume > 0f ? 0 : 1);
		PlayerPrefs.Save();
	}

	static bool IsMuted(string key)
	{
		return PlayerPrefs.GetInt(key + "Muted", 0) == 1;
	}

	/// <summary>
	/// Unmuting a group whose stored volume is 0 sets it to full.
	/// </summary>
	static void ToggleMute(string key)
	{
		bool mute = !IsMuted(key);
		PlayerPrefs.SetInt(key + "Muted", mute ? 1 : 0);
		if (!mute && PlayerPrefs.GetFloat(key, 1f) <= 0f)
		{
			PlayerPrefs.SetFloat(key, 1f);
		}
		PlayerPrefs.Save();
	}
}

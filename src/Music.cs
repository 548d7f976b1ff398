using UnityEngine;

/// <summary>
/// The music player: one object, kept across scenes, made from GuiSettings' music prefab (or a
/// plain one), that loops the current track at the player's music volume.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class Music : MonoBehaviour
{
	private static Music instance;

	private AudioSource source;

	void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		source = GetComponent<AudioSource>();
		if (source == null)
		{
			source = gameObject.AddComponent<AudioSource>();
		}
		source.loop = true;
	}

	/// <summary>
	/// Switches to the track; a track already playing goes on unless restart is set.
	/// </summary>
	public static void Play(MusicTrackKind track, bool restart)
	{
		AudioClip clip = MusicManager.GetTrack(track);
		if (clip == null)
		{
			Debug.Log("Music: no clip for " + track);
			return;
		}
		Music music = GetInstance();
		if (!restart && music.source.clip == clip && music.source.isPlaying)
		{
			return;
		}
		music.source.clip = clip;
		UpdateVolume();
		music.source.Play();
	}

	/// <summary>
	/// Applies the music volume (and the VolumeSettings modifier) to the playing track.
	/// </summary>
	public static void UpdateVolume()
	{
		if (instance == null)
		{
			return;
		}
		float volume = SoundUtils.GetMusicVolume();
		if (VolumeSettings.Instance)
		{
			volume *= VolumeSettings.Instance.GetMusicVolume();
		}
		instance.source.volume = volume;
	}

	static Music GetInstance()
	{
		if (instance == null)
		{
			GuiSettings settings = GuiSettings.GetInstance();
			if (settings != null && settings.prefabMusic != null)
			{
				Instantiate(settings.prefabMusic, Vector3.zero, Quaternion.identity);
			}
			else
			{
				new GameObject("Music").AddComponent<Music>();
			}
		}
		return instance;
	}
}

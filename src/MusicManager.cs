using UnityEngine;

/// <summary>
/// The game's music tracks. GuiSettings registers its MusicManager through ManualAwake; Music
/// plays the tracks it lists.
/// </summary>
public class MusicManager : MonoBehaviour
{
	private static MusicManager current;

	public AudioClip mainMenuMusic;
	public AudioClip inGameMusic;

	public void ManualAwake()
	{
		current = this;
	}

	/// <summary>
	/// Null when no manager is registered or it has no clip for the track.
	/// </summary>
	public static AudioClip GetTrack(MusicTrackKind track)
	{
		if (current == null)
		{
			return null;
		}
		return track == MusicTrackKind.MainMenu ? current.mainMenuMusic : current.inGameMusic;
	}
}

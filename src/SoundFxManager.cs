using UnityEngine;

/// <summary>
/// Sound effects of the scene. A scene without one gets an empty manager, whose clips are null.
/// </summary>
public class SoundFxManager : MonoBehaviour
{
	private static SoundFxManager current;

	public AudioClip bonusReceived;

	public static SoundFxManager instance
	{
		get
		{
			if (current == null)
			{
				current = new GameObject("SoundFxManager").AddComponent<SoundFxManager>();
			}
			return current;
		}
	}

	void Awake()
	{
		current = this;
	}
}

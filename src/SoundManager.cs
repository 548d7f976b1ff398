using UnityEngine;

/// <summary>
/// The voices said when a star is won in a level. While it lives it is The.soundManager.
/// </summary>
public class SoundManager : MonoBehaviour
{
	public AudioClip gotStar1;
	public AudioClip gotStar2;
	public AudioClip gotStar3;

	void Awake()
	{
		The.soundManager = this;
	}

	void OnDestroy()
	{
		if (The.soundManager == this)
		{
			The.soundManager = null;
		}
	}

	public AudioClip GetGotStar1()
	{
		return gotStar1;
	}

	public AudioClip GetGotStar2()
	{
		return gotStar2;
	}

	public AudioClip GetGotStar3()
	{
		return gotStar3;
	}
}

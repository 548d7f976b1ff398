// Stands in for UnityEngine.AudioSource. Nothing is heard; a played clip counts as playing for its
// length at the source's pitch (a looping one until stopped); one-shots count too.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		float vol = 1f;
		bool playing;
		float startedAt;
		float oneShotsEnd;

		public AudioClip clip { get; set; }
		public float volume { get { return vol; } set { vol = value < 0f ? 0f : (value > 1f ? 1f : value); } }
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }

		public bool isPlaying
		{
			get
			{
				if (Time.realtimeSinceStartup < oneShotsEnd) return true;
				if (!playing || clip == null) return false;
				return loop || Time.realtimeSinceStartup - startedAt < Duration(clip);
			}
		}

		public void Play()
		{
			playing = true;
			startedAt = Time.realtimeSinceStartup;
		}

		public void Stop() { playing = false; oneShotsEnd = 0f; }

		// Plays the clip once beside whatever plays.
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip != null) oneShotsEnd = System.Math.Max(oneShotsEnd, Time.realtimeSinceStartup + Duration(clip));
		}

		float Duration(AudioClip c)
		{
			float p = System.Math.Abs(pitch);
			return p > 0f ? c.length / p : float.PositiveInfinity;
		}
	}
}

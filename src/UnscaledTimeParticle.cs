/*
 * Keeps a particle system moving while the game is paused by simulating it with unscaled time
 * whenever timeScale is below 0.01. Once time runs again, it restarts normal playback and
 * emission.
 */
using UnityEngine;

public class UnscaledTimeParticle : MonoBehaviour
{
	private ParticleSystem particles;
	private bool wasSimulated;

	private void Awake()
	{
		particles = GetComponent<ParticleSystem>();
	}

	private void Start()
	{
	}

	private void Update()
	{
		if (particles != null)
		{
			if (Time.timeScale < 0.01f)
			{
				// Includes child systems and does not restart, so each frame advances the current
				// state.
				particles.Simulate(Time.unscaledDeltaTime, true, false);
				wasSimulated = true;
			}
			else if (wasSimulated)
			{
				particles.Play();
				ParticleSystem.EmissionModule em = particles.emission;
				em.enabled = true;
				wasSimulated = false;
			}
		}
	}
}

// Stands in for UnityEngine.ParticleSystem. No particle is drawn; the system keeps whether it plays,
// its running time, its emission switch and how many particles were emitted by hand.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		bool emissionOn = true;

		public bool isPlaying { get; private set; }
		public float time { get; private set; }
		public int particleCount { get; private set; }
		public Color startColor { get; set; } = Color.white;

		public struct EmissionModule
		{
			readonly ParticleSystem system;
			internal EmissionModule(ParticleSystem system) { this.system = system; }
			public bool enabled { get { return system.emissionOn; } set { system.emissionOn = value; } }
		}

		public EmissionModule emission => new EmissionModule(this);

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Emit(int count) { particleCount += count; }

		public void Simulate(float t, bool withChildren, bool restart)
		{
			if (restart) time = 0f;
			time += t;
			// Simulate leaves the system paused.
			isPlaying = false;
		}
	}
}

// Stands in for UnityEngine.Random: a seedable generator with Unity's range rules
// (int Range excludes max, float Range and value include both ends).
namespace UnityEngine
{
	public static class Random
	{
		static int currentSeed = System.Environment.TickCount;
		static System.Random rng = new System.Random(currentSeed);

		public static void InitState(int seed)
		{
			currentSeed = seed;
			rng = new System.Random(seed);
		}

		public static int seed
		{
			get { return currentSeed; }
			set { InitState(value); }
		}

		// Uniform in [0, 1], both ends included.
		public static float value => (float)(rng.Next(0, 0x1000001) / (double)0x1000000);

		public static int Range(int min, int max)
		{
			if (min == max) return min;
			if (min < max) return rng.Next(min, max);
			// Swapped bounds: the result lies in (max, min].
			return rng.Next(max, min) + 1;
		}

		public static float Range(float min, float max)
		{
			if (min > max) { float t = min; min = max; max = t; }
			return min + (max - min) * value;
		}
	}
}

// Stands in for UnityEngine.AnimationCurve / Keyframe: a curve through keys, evaluated with
// cubic Hermite segments from each key's tangents and held constant outside the first/last key.
using System;

namespace UnityEngine
{
	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;

		public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
		}
	}

	[Serializable]
	public class AnimationCurve
	{
		Keyframe[] sorted = new Keyframe[0];

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public Keyframe[] keys
		{
			get { return (Keyframe[])sorted.Clone(); }
			set
			{
				sorted = (Keyframe[])(value ?? new Keyframe[0]).Clone();
				Array.Sort(sorted, (x, y) => x.time.CompareTo(y.time));
			}
		}

		public int length => sorted.Length;

		public float Evaluate(float time)
		{
			int n = sorted.Length;
			if (n == 0) return 0f;
			if (time <= sorted[0].time) return sorted[0].value;
			if (time >= sorted[n - 1].time) return sorted[n - 1].value;
			int i = 1;
			while (sorted[i].time < time) i++;
			Keyframe a = sorted[i - 1], b = sorted[i];
			float dt = b.time - a.time;
			if (dt <= 0f) return b.value;
			float s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
			// Plain Hermite only: an infinite tangent gives infinity or NaN here, where Unity
			// holds the segment at the left key's value.
			return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent
				+ (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
		}
	}
}

// Stands in for UnityEngine.Physics / Physics2D, Ray and RaycastHit. Queries test the enabled box
// colliders of active objects, each as an axis-aligned box (rotation is not taken into account).
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Ray
	{
		Vector3 dir;
		public Vector3 origin { get; set; }
		public Vector3 direction { get { return dir; } set { dir = value.normalized; } }

		public Ray(Vector3 origin, Vector3 direction) : this() { this.origin = origin; this.direction = direction; }

		public Vector3 GetPoint(float distance) { return origin + dir * distance; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform => collider != null ? collider.transform : null;
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			float best = float.PositiveInfinity;
			// Only box colliders count, as axis-aligned boxes; Unity tests every collider type
			// with its rotation.
			foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
			{
				if (!box.enabled) continue;
				Vector3 s = box.transform.lossyScale;
				Vector3 c = box.transform.TransformPoint(box.center);
				Vector3 half = new Vector3(System.Math.Abs(box.size.x * s.x), System.Math.Abs(box.size.y * s.y), System.Math.Abs(box.size.z * s.z)) * 0.5f;
				float d;
				if (Enter(ray, c - half, c + half, out d) && d < best)
				{
					best = d;
					hitInfo = new RaycastHit { collider = box, point = ray.GetPoint(d), distance = d };
				}
			}
			return hitInfo.collider != null;
		}

		// Slab test: the distance along the ray at which it enters the box.
		static bool Enter(Ray ray, Vector3 min, Vector3 max, out float distance)
		{
			// With near starting at 0, an origin inside a box hits it at distance 0; Unity skips
			// colliders that contain the ray's origin.
			float near = 0f, far = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float o = i == 0 ? ray.origin.x : i == 1 ? ray.origin.y : ray.origin.z;
				float d = i == 0 ? ray.direction.x : i == 1 ? ray.direction.y : ray.direction.z;
				float lo = i == 0 ? min.x : i == 1 ? min.y : min.z;
				float hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
				if (d == 0f)
				{
					if (o < lo || o > hi) { distance = 0f; return false; }
					continue;
				}
				float t1 = (lo - o) / d, t2 = (hi - o) / d;
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				if (t1 > near) near = t1;
				if (t2 < far) far = t2;
				if (near > far) { distance = 0f; return false; }
			}
			distance = near;
			return true;
		}
	}

	public static class Physics2D
	{
		public static Collider2D[] OverlapPointAll(Vector2 point)
		{
			var found = new List<Collider2D>();
			// Only box colliders count here; Unity tests every 2D collider type.
			foreach (BoxCollider2D box in Object.FindObjectsOfType<BoxCollider2D>())
			{
				if (!box.enabled) continue;
				Vector3 s = box.transform.lossyScale;
				Vector3 c = box.transform.TransformPoint(box.offset);
				float hx = System.Math.Abs(box.size.x * s.x) / 2f, hy = System.Math.Abs(box.size.y * s.y) / 2f;
				if (point.x >= c.x - hx && point.x <= c.x + hx && point.y >= c.y - hy && point.y <= c.y + hy) found.Add(box);
			}
			return found.ToArray();
		}
	}
}

// Stands in for UnityEngine.Bounds: an axis-aligned box given by its centre and extents.
namespace UnityEngine
{
	/// <summary>
	/// Encapsulate moves the box's min and max corners through SetMinMax and recentres it, as
	/// Unity's Bounds does.
	/// </summary>
	public struct Bounds
	{
		public Vector3 center;
		public Vector3 extents;

		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

		public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }

		public void SetMinMax(Vector3 min, Vector3 max)
		{
			extents = (max - min) * 0.5f;
			center = min + extents;
		}

		public void Encapsulate(Vector3 point)
		{
			Vector3 a = min, b = max;
			SetMinMax(new Vector3(System.Math.Min(a.x, point.x), System.Math.Min(a.y, point.y), System.Math.Min(a.z, point.z)),
				new Vector3(System.Math.Max(b.x, point.x), System.Math.Max(b.y, point.y), System.Math.Max(b.z, point.z)));
		}
		public void Encapsulate(Bounds bounds) { Encapsulate(bounds.min); Encapsulate(bounds.max); }

		public bool Contains(Vector3 p)
		{
			Vector3 a = min, b = max;
			return p.x >= a.x && p.x <= b.x && p.y >= a.y && p.y <= b.y && p.z >= a.z && p.z <= b.z;
		}

		public override string ToString() => "Center: " + center + ", Extents: " + extents;
	}
}

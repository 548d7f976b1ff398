// Stands in for UnityEngine.Collider / BoxCollider / MeshCollider and Collider2D / BoxCollider2D:
// the shapes that Physics and Physics2D test against.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public Vector3 size { get; set; } = Vector3.one;
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }
	}

	public class Collider2D : Behaviour
	{
		public Vector2 offset { get; set; } = Vector2.zero;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
	}
}

// Stands in for UnityEngine.Mesh / MeshFilter: vertices and the bounds computed from them.
namespace UnityEngine
{
	public class Mesh : Object
	{
		Vector3[] verts = new Vector3[0];

		public Bounds bounds { get; set; }

		// Unity hands out and takes copies of the vertex array.
		public Vector3[] vertices
		{
			get { return (Vector3[])verts.Clone(); }
			set { verts = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
		}

		public int vertexCount => verts.Length;

		public void RecalculateBounds()
		{
			if (verts.Length == 0) { bounds = new Bounds(); return; }
			var b = new Bounds(verts[0], Vector3.zero);
			foreach (Vector3 v in verts) b.Encapsulate(v);
			bounds = b;
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
	}
}

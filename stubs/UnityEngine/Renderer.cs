// Stands in for UnityEngine.Renderer / MeshRenderer / SpriteRenderer: materials (reading .material
// gives the renderer its own copy, as in Unity), the enabled flag and world-space bounds.
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] mats = new Material[0];
		// The copies this renderer made (a clone of the object makes its own again).
		readonly System.Collections.Generic.HashSet<Material> own = new System.Collections.Generic.HashSet<Material>();

		public bool enabled { get; set; } = true;
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }

		public Material sharedMaterial
		{
			get { return mats.Length > 0 ? mats[0] : null; }
			set { if (mats.Length == 0) mats = new[] { value }; else mats[0] = value; }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])mats.Clone(); }
			set { mats = value == null ? new Material[0] : (Material[])value.Clone(); }
		}

		public Material material
		{
			get { return mats.Length > 0 ? Own(0) : null; }
			set { sharedMaterial = value; }
		}

		public Material[] materials
		{
			get { for (int i = 0; i < mats.Length; i++) Own(i); return (Material[])mats.Clone(); }
			set { sharedMaterials = value; }
		}

		Material Own(int i)
		{
			if (mats[i] != null && !own.Contains(mats[i]))
			{
				mats[i] = new Material(mats[i]) { name = mats[i].name + " (Instance)" };
				own.Add(mats[i]);
			}
			return mats[i];
		}

		// The drawn shape's box in its own space; null when nothing is drawn.
		internal virtual Bounds? LocalBounds() { return null; }

		public Bounds bounds
		{
			get
			{
				Bounds? local = LocalBounds();
				if (local == null) return new Bounds(transform.position, Vector3.zero);
				Vector3 c = local.Value.center, e = local.Value.extents;
				var b = new Bounds(transform.TransformPoint(c - e), Vector3.zero);
				for (int i = 1; i < 8; i++)
					b.Encapsulate(transform.TransformPoint(new Vector3(c.x + ((i & 1) != 0 ? e.x : -e.x), c.y + ((i & 2) != 0 ? e.y : -e.y), c.z + ((i & 4) != 0 ? e.z : -e.z))));
				return b;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
		internal override Bounds? LocalBounds()
		{
			MeshFilter f = GetComponent<MeshFilter>();
			return f != null && f.sharedMesh != null ? f.sharedMesh.bounds : (Bounds?)null;
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;

		internal override Bounds? LocalBounds() { return sprite != null ? sprite.bounds : (Bounds?)null; }
	}
}

// Stands in for UnityEngine.TextMesh: 3D text drawn by the MeshRenderer beside it.
namespace UnityEngine
{
	public class TextMesh : Component
	{
		public string text { get; set; }
		public Font font { get; set; }
		public Color color { get; set; } = Color.white;
		public float characterSize { get; set; } = 1f;
	}
}

// Stands in for UnityEngine.RectTransform: the Transform of a UI element, with a rectangle size.
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
	}
}

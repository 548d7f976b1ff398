// Stands in for UnityEngine.UI.Graphic / Image: a UI element with a colour on a RectTransform
// (adding one turns the object's Transform into a RectTransform, as in Unity).
namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color { get; set; } = Color.white;

		public RectTransform rectTransform => transform as RectTransform ?? gameObject.AddComponent<RectTransform>();
	}

	public class Image : Graphic
	{
		public Sprite sprite { get; set; }
	}
}

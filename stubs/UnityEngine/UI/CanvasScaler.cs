// Stands in for UnityEngine.UI.CanvasScaler: the resolution a canvas's layout is made for.
namespace UnityEngine.UI
{
	public class CanvasScaler : MonoBehaviour
	{
		public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
	}
}

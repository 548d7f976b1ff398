// Stands in for UnityEngine.CanvasGroup: an alpha that applies to a group of UI elements.
namespace UnityEngine
{
	public class CanvasGroup : Behaviour
	{
		float a = 1f;
		public float alpha { get { return a; } set { a = value < 0f ? 0f : (value > 1f ? 1f : value); } }
	}
}

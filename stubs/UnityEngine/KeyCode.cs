// Stands in for UnityEngine.KeyCode: the keys src/ reads, with Unity's numbers.
namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		Home = 278,
		End = 279,
		PageUp = 280,
		PageDown = 281,
	}
}

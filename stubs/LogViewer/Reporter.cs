// Stands in for the Unity Logs Viewer's Reporter: the in-game log window. There is no screen, so
// drawing it does nothing; the log itself goes to the console through Debug.
using UnityEngine;

public class Reporter : MonoBehaviour
{
	public void OnGUIDraw()
	{
	}
}

using UnityEngine;

// attach this script to enable compact GUI
// it utilize Reporter.OnGUIDraw()
public class ReporterGUI : MonoBehaviour
{
    /// <summary>
    /// Expects a Reporter on the same GameObject; without one OnGUI throws every frame.
    /// </summary>
    Reporter reporter;
	
	void Awake()
	{
        reporter = gameObject.GetComponent<Reporter>();
	}
	
	void OnGUI()
	{

        reporter.OnGUIDraw();
	}

}

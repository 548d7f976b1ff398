/*
 * Captures a screenshot, also in edit mode, on the first Update after `start` is ticked, then
 * clears the flag. The file name joins the first child's name, or its IngamePopupGeneral type
 * name, with a timestamp.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class ScreenshotEditor: MonoBehaviour {
	string GenerateFilenameForScreenshot() {

		string filenameBase = transform.name;

		// The break means only the first child is examined; with no children, the object's own
		// name is used.
		foreach(Transform child in transform) {
			filenameBase = child.name;

			IngamePopupGeneral general = child.gameObject.GetComponent<IngamePopupGeneral>();
			if(general != null) {
				filenameBase = general.GetType().ToString();
			}
			break;
		}
		
		return string.Format("Screenshot_{0}_{1}.png", filenameBase, DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
	}

	public bool start = false;
	public int scale = 1;

	void Update() {
		if(start) {
			CaptureScreenshot();
			start = false;
		}
	}
	
	void CaptureScreenshot() {
		string filename = GenerateFilenameForScreenshot();
		
		string dir = string.Empty;
		string completeFilename = dir + filename;
		Debug.Log("!Capturing screenshot: " + completeFilename);

		// `scale` multiplies the capture resolution; with an empty dir, the path is relative.
		Application.CaptureScreenshot(completeFilename, scale);			
	}
}

using UnityEngine;

/** Allows us to fit things dynamically into the window area by scaling the game Camera. 
*/
[ExecuteInEditMode]
public class CameraHelper : ScreenSizeListener
{
    public static float bannerPixelsPercent = 0;

    public  bool       toBottom           = false;
	public  int        width              = 1280;
	public  int        height             = 720;
	public  int        cameraHeight       = 9;

	/// <summary>
	/// Size must be set first; position and banner height both read orthographicSize.
	/// </summary>
	protected override void OnResize ()
	{
		UpdateCameraSize();
		UpdateCameraPosition();
        // e.g. cameraHeight 9, size 12, screen 720 px: (12 - 9) × 720 / 12 = 180 px, so 25.
        bannerPixelsPercent = 100 * GetBannerPixelHeight() / Screen.height;
	}

	void UpdateCameraPosition ()
	{
        // Offset camera by camera height so that 0 is in the top
        if (toBottom)
        {
            float cameraSize = GetComponent<Camera>().orthographicSize;
            float newY = cameraSize - cameraHeight;
            GetComponent<Camera>().transform.localPosition = new Vector3(0, newY, -10);
        }
        // Offset camera by camera height so that 0 is in the middle
        else
        {
            GetComponent<Camera>().transform.localPosition = new Vector3(0, 0, -10);
        }
	}
	
	/// <summary>
	/// Design ratio 1280/720 ≈ 1.78. If p is smaller, e.g. 1.33, size = 9 / 1.33 × 1.78 ≈ 12;
	/// otherwise it stays 9.
	/// </summary>
	void UpdateCameraSize ()
	{
		float ratio = (float)width / (float)height;
	    float p     = GetScreenKoef();
	    float camSize;

	    if (ratio > p)
	    {
	        camSize = cameraHeight / p * ratio;
	    }
	    else
	    {
	        camSize = cameraHeight;
	    }

		GetComponent<Camera>().rect = new Rect(0, 0, 1, 1);
	    GetComponent<Camera>().orthographicSize = camSize;
    }

	float GetBannerPixelHeight ()
	{
		float cameraSize = GetComponent<Camera>().orthographicSize;
        float newY       = cameraSize - cameraHeight;
        float koef       = Screen.height / cameraSize;

	    return newY * koef;
    }
}

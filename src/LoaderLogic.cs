/*
 * Runs the startup loading screen. It asks for Android storage permission and loads the scene at
 * build index 1 in the background with activation held back. A progress bar animates until both
 * the load and a minimum display time are done. The permission flow and the loading coroutine meet
 * only through the static permissionCheckPassed flag, which must be set before the scene may
 * activate. Resize fits the background sprite or mesh to the camera and places the corner and
 * bottom markers.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;


public class LoaderLogic : MonoBehaviour
{
	public static bool WasBlackScreen = false;
	
	public Transform resizedTransform;
	public Transform cornerObject;
	public Transform bottomObject;
	public GameObject loadingObject;
	public MeshRenderer backgroundMesh;
    public SpriteRenderer rotatingObject;
	public SpriteRenderer alphaObject;
	public SpriteRenderer loading;
	public SpriteRenderer loadingThumb;
	public SpriteRenderer background;

	private float waitTill;
	private float minimumLoadingTime = 2.0f;
    public const float FadeTime = 1.0f;
    private const float ScaleTime = 0.5f;
    private static bool permissionCheckPassed = false;

	private void Awake()
	{
		CustomLocalization.Check();

		AllLevels.InitializeLevels();
		SetProgress(0);
	}

	void CheckPermissions()
	{
		bool isStoragePermissionAlreadyGranted = PermissionManager.Instance.CheckPermission("android.permission.WRITE_EXTERNAL_STORAGE");
		// Stored as 0 or 1 in PlayerPrefs; the explanatory popup appears only the first time, and
		// later launches go straight to the system request.
		bool isStoragePermissionAlreadyRequested = System.Convert.ToBoolean(PlayerPrefs.GetInt("permissionStorageDialogShown"));
		if(isStoragePermissionAlreadyGranted)
		{
			PermissionRequestCallback(true);
		}
		else if(!isStoragePermissionAlreadyRequested)
		{
			if (ZenmerexPopupPermissionRequest.ShowPopup(RequestWriteExternalStoragePermissions))
			{
				PlayerPrefs.SetInt("permissionStorageDialogShown", 1);
			}
			else
			{
				// fallback, should never happen
				RequestWriteExternalStoragePermissions();
			}
		}
		else
		{
			RequestWriteExternalStoragePermissions();
		}
	}

	void RequestWriteExternalStoragePermissions()
	{
		PermissionManager.Instance.RequestPermission("android.permission.WRITE_EXTERNAL_STORAGE", PermissionRequestCallback);
	}

	void PermissionRequestCallback(bool granted)
	{
		// Set whatever the result, so loading still finishes when the permission is denied.
		permissionCheckPassed = true;
	}
	
	private void Start()
	{
		CheckPermissions();
		
		StartCoroutine(LoadMainMenu());

		Resize();
	}
	
		
	private void Update ()
	{
		if (rotatingObject != null)
		{
			rotatingObject.transform.Rotate(0,0,1);
		}
		
		if (alphaObject != null)
		{
			// Maps the sine of real time from -1..1 to 0..1, giving one full pulse about every 6.3
			// seconds.
			float change = (Mathf.Sin(Time.realtimeSinceStartup)+1)/2;
			alphaObject.color = new Color(1,1,1,change);
		}
	}
	
	private void SetProgress(float progress)
	{
		if(loading == null)
		{
			return;
		}
		loading.transform.localScale = new Vector3(progress,1,1);
		
		if (loadingThumb!=null)
		{
			// Puts the thumb on the right edge of the bar's current world bounds, so it follows
			// the filling bar.
			loadingThumb.transform.position = new Vector3(loading.bounds.center.x + loading.bounds.extents.x, loadingThumb.transform.position.y,loadingThumb.transform.position.z);
		}
	}
	
	void Resize()
	{
		ResizeSpriteToScreen();
		MoveToCorner();
		ResizeMeshToScreen();
	}
	
	void ResizeSpriteToScreen()
	{
		if(resizedTransform==null)
		{
			resizedTransform = transform;
		}

		// scale up
		if (background != null)
		{
			if (background.sprite != null)
			{
				resizedTransform.localScale = new Vector3(1,1,1);
				
				float spriteWidth = background.sprite.bounds.size.x;
				float spriteHeight = background.sprite.bounds.size.y;

				// default camera bounds
				float backW = UIUtils.GetCameraHeight();
				float backH = UIUtils.GetCameraWidth();
				
				float percWidth = backH / spriteWidth;
				float percHeight = backW / spriteHeight;
				
				float percWMax = percWidth;
				float percHMax = percHeight;
				// The larger of the two ratios is used on both axes so the sprite covers the view
				// and the other axis is cropped; e.g. a 10x6 view and a 5x5 sprite give ratios 2
				// and 1.2, so the scale is 2x2.
				if(percWidth > percHeight)
				{
					percHMax = percWidth;
				}
				if(percWidth < percHeight)
				{
					percWMax = percHeight;
				}
				
				resizedTransform.localScale = new Vector3(percWMax,percHMax,1);
			}
		}
	}
	
	void MoveToCorner()
	{
        float backH = UIUtils.GetCameraHeight();
        float backW = UIUtils.GetCameraWidth();


		if (cornerObject!=null)
		{
			float markerOffset = 1f;
			
			cornerObject.localPosition = new Vector3(
					backW/2-markerOffset,
					-backH/2+markerOffset,
					0
					);
		}
		
		if (bottomObject!=null)
		{
			float markerOffset = 0.2f;
			
			bottomObject.localPosition = new Vector3(
					0,
					-backH/2+markerOffset,
					0
					);
		}
	}
	
	void ResizeMeshToScreen()
	{
		if(resizedTransform==null)
		{
			resizedTransform = transform;
		}

		// scale up
		if (backgroundMesh != null)
		{
			if (backgroundMesh.material != null)
			{
				if (backgroundMesh.material.mainTexture != null)
				{
					resizedTransform.localScale = new Vector3(1,1,1);

					int textureWidth = backgroundMesh.material.mainTexture.width;
					int textureHeight = backgroundMesh.material.mainTexture.height;
					float resX = 1;
					float resY = 1;
					if(textureWidth>textureHeight)
					{
						// resX and resY hold the texture aspect with the longer side as 1; e.g.
						// 2048x1024 gives resX 1 and resY 0.5.
						resY = ((float)textureHeight)/((float)textureWidth);
					}
					else
					{
						// height >= width:
						resX = ((float)textureWidth)/((float)textureHeight);
					}
					
					// default camera bounds
					float backH = UIUtils.GetCameraHeight();
					float backW = UIUtils.GetCameraWidth();
					
					float percWidth = backW/resX;
					float percHeight = backH/resY;
					float percWMax = percWidth;
					float percHMax = percHeight;
					if(percWidth > percHeight)
					{
						percHMax = percWidth;
					}
					if(percWidth < percHeight)
					{
						percWMax = percHeight;
					}
					
					// Continuing the example with a 10x6 view: the ratios are 10 and 12, both
					// become 12, and the final scale is 12x6, which covers the view at the
					// texture's 2:1 aspect.
					resizedTransform.transform.localScale = new Vector3(percWMax*resX,percHMax*resY,1);
				}
			}
		}
	}
	
	IEnumerator LoadMainMenu()
	{
		// A near-zero time scale is treated as an error, and the load is never started.
		if (Time.timeScale < 0.1f)
		{
			Debug.LogError("Wrong Time Scale: "+Time.timeScale + " - Aborting load");
			yield break;
		}
		
		this.waitTill = Time.realtimeSinceStartup + this.minimumLoadingTime;
		Application.backgroundLoadingPriority = ThreadPriority.Low;
	    
		AsyncOperation async = SceneManager.LoadSceneAsync(1);
		// While activation is held, Unity reports progress only up to 0.9, which is why the loop
		// below stops there.
		async.allowSceneActivation = false;
		
		var displayedProgress = 0.0f;
		
		while (async.progress < 0.9f)
		{
			displayedProgress = async.progress;
			SetProgress (async.progress);
			yield return null;
		} 
		Debug.Log("Loaded real");
		
		float loadedAt = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup < this.waitTill || permissionCheckPassed == false)
		{
		
			// Eases the bar from the real progress to full over the rest of the minimum time; e.g.
			// a start at 5.0 s gives waitTill 7.0, and if loading ends at 6.0 showing 0.9, then at
			// 6.5 t is 0.5 and the bar shows 0.95.
			var t = (Time.realtimeSinceStartup - loadedAt) / (this.waitTill - loadedAt);
			
			SetProgress(Mathf.Lerp(displayedProgress, 1f, t)); 
			yield return null;
		}
		HideProgress();
		
		// Allow the real scene to be activated
		Debug.Log("Loaded");
		// Only now may the loaded scene replace this one.
		async.allowSceneActivation = true;
		
		// Wait until we are done loading the scene
		yield return async;
	}
	
	private void HideProgress()
	{
		Debug.Log("Hiding Progress - levles loaded!");
		// Shrinks the loading group to nothing over 0.5 seconds with an ease-in curve.
		TweenScale scale = TweenScale.Begin(loadingObject, ScaleTime, Vector3.zero);
		scale.method = UITweener.Method.EaseIn;
	}
}

/*
 * A button that stays hidden until SetUrl loads an image from a URL, and stays hidden if the URL
 * is rejected or the load fails; a click is passed on only when the active service is the Kakao
 * one.
 */
using UnityEngine;

public class ToastButton : SimpleButton
{

	static ToastButton instance;

	public UITexture buttonTexture;

	private Texture2D mTex;

	void Awake()
	{
		instance = this;
		Disable();
	}

	void OnDestroy()
	{
		// Clears the static reference only if it still points here, so a newer button is not
		// unregistered.
		if (instance == this)
		{
			instance = null;
		}
	}

	void OnClick()
	{
		KakaoPaymentServiceUnity kservice = The.paymentService as KakaoPaymentServiceUnity;

		if (kservice != null)
		{
			kservice.OnToastButtonPressed();
		}
	}

	System.Collections.IEnumerator StartDownload(string imagePath)
	{
		if (UIUtils.CorrectUrl(imagePath))
		{
			var www = new WWW(imagePath);
			yield return www;

			if (www.error != null)
			{
				Debug.Log(www.error);
				www.Dispose();

				Disable();
			}
			else
			{
				mTex = www.texture;

				if (mTex != null)
				{
					SetTexture();
				}
				else
				{
					Disable();
				}
				www.Dispose();
			}
		}
		else
		{
			Debug.Log("Wrong texture for toast: " + imagePath);
			Disable();
		}
	}

	void SetTexture()
	{
		NGUITools.SetActive(gameObject, true);
		buttonTexture.mainTexture = mTex;
		buttonTexture.MakePixelPerfect();
	}

	void Disable()
	{
		NGUITools.SetActive(gameObject, false);
	}

	public static void SetUrl(string imagePath)
	{
		if(instance != null)
		{
			// The download runs through Integration rather than on this button, which Awake has
			// deactivated.
			Integration.StartCoroutine(instance.StartDownload(imagePath));
		}
	}
}

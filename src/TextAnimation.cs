using UnityEngine;

/// <summary>
/// A big text that pops up over the screen, stays for a while and fades out; a click on its
/// background (WindowBackgroundCloser) closes it sooner.
/// </summary>
public class TextAnimation : MonoBehaviour
{
	public UILabel label;
	private bool closing;

	/// <summary>
	/// Grows from half size over 0.3 s, then closes itself after duration seconds.
	/// </summary>
	public void Show(string text, float duration)
	{
		if (label == null)
		{
			label = GetComponentInChildren<UILabel>();
		}
		if (label != null)
		{
			label.text = text;
		}
		TweenScale tween = TweenScale.Begin(gameObject, 0.3f, Vector3.one);
		tween.from = Vector3.one * 0.5f;
		Invoke("Close", duration);
	}

	public void Close()
	{
		if (closing)
		{
			return;
		}
		closing = true;
		CancelInvoke("Close");
		TweenAlpha tween = TweenAlpha.Begin(gameObject, 0.3f, 0f);
		EventDelegate.Set(tween.onFinished, () => NGUITools.Destroy(gameObject), true);
	}
}

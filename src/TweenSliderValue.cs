using UnityEngine;

/// <summary>
/// Tweens the value of a progress bar or slider, or the fill amount of a sprite, on the object.
/// </summary>
public class TweenSliderValue : UITweener
{
	public float from;
	public float to;

	private UIProgressBar progressBar;
	private UIBasicSprite sprite;

	public float value
	{
		get
		{
			Cache();
			if (progressBar != null)
			{
				return progressBar.value;
			}
			return sprite != null ? sprite.fillAmount : 0f;
		}
		set
		{
			Cache();
			if (progressBar != null)
			{
				progressBar.value = value;
			}
			else if (sprite != null)
			{
				sprite.fillAmount = value;
			}
		}
	}

	private void Cache()
	{
		if (progressBar == null && sprite == null)
		{
			progressBar = GetComponent<UIProgressBar>();
			sprite = GetComponent<UIBasicSprite>();
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Mathf.Lerp(from, to, factor);
	}

	/// <summary>
	/// Starts from the current value; onFinished runs once at the end, curve replaces the easing.
	/// </summary>
	public static TweenSliderValue Begin(GameObject go, float duration, float value, EventDelegate.Callback onFinished = null, AnimationCurve curve = null)
	{
		TweenSliderValue comp = UITweener.Begin<TweenSliderValue>(go, duration);
		comp.from = comp.value;
		comp.to = value;
		if (curve != null)
		{
			comp.animationCurve = curve;
		}
		if (onFinished != null)
		{
			EventDelegate.Add(comp.onFinished, onFinished, true);
		}
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}

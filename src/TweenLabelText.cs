using UnityEngine;

/// <summary>
/// Counts a label's number from its current value to a new one. format, when set, wraps the
/// number ("{0} pts"); otherwise the plain number is shown.
/// </summary>
public class TweenLabelText : UITweener
{
	public int from;
	public int to;
	public string format;

	private UILabel label;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (label == null)
		{
			label = GetComponent<UILabel>();
		}
		int current = Mathf.RoundToInt(Mathf.Lerp(from, to, factor));
		if (label != null)
		{
			label.text = string.IsNullOrEmpty(format) ? current.ToString() : string.Format(format, current);
		}
	}

	/// <summary>
	/// A label whose text is not a number counts from 0.
	/// </summary>
	public static TweenLabelText Begin(GameObject go, float duration, int value)
	{
		TweenLabelText comp = UITweener.Begin<TweenLabelText>(go, duration);
		UILabel label = go.GetComponent<UILabel>();
		int current;
		comp.from = label != null && int.TryParse(label.text, out current) ? current : 0;
		comp.to = value;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}

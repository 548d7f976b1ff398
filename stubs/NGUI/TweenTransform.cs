// Stands in for NGUI's TweenTransform: moves, turns and scales the object from one transform's
// place to another's.
using UnityEngine;

public class TweenTransform : UITweener
{
	public Transform from;
	public Transform to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (from == null || to == null) return;
		transform.position = from.position + (to.position - from.position) * factor;
		transform.rotation = Quaternion.Euler(from.eulerAngles + (to.eulerAngles - from.eulerAngles) * factor);
		transform.localScale = from.localScale + (to.localScale - from.localScale) * factor;
	}
}

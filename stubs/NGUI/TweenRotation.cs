// Stands in for NGUI's TweenRotation: turns the object through the angles between from and to
// (Euler angles, so from -180 to 180 is a whole turn).
using UnityEngine;

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localRotation = Quaternion.Euler(from + (to - from) * factor);
	}

	public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
	{
		TweenRotation comp = Begin<TweenRotation>(go, duration);
		comp.from = comp.transform.localRotation.eulerAngles;
		comp.to = rot.eulerAngles;
		comp.JumpIfInstant();
		return comp;
	}
}

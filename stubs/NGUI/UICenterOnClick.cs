// Stands in for NGUI's UICenterOnClick: moves the scroll view above this object so the object sits
// at its centre, at once or with a short tween.
using UnityEngine;

public class UICenterOnClick : MonoBehaviour
{
	public void Center(bool instant)
	{
		UIScrollView sv = GetComponentInParent<UIScrollView>();
		if (sv == null) return;
		Transform t = sv.transform;
		Vector3 offset = Vector3.Scale(t.InverseTransformPoint(transform.position), t.localScale);
		Vector3 target = t.localPosition - new Vector3(offset.x, offset.y, 0f);
		if (instant) t.localPosition = target;
		else TweenPosition.Begin(sv.gameObject, 0.3f, target);
	}

	void OnClick() { Center(false); }
}

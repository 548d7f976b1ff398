/*
 * On Awake, detaches itself, survives scene loads, moves far from the origin and fades its
 * background in from transparent over 0.3 s.
 */
using UnityEngine;

public class PermanentBanScreen : MonoBehaviour {
	public UIWidget Background;

	private void Awake() {
		StartAnimation();
	}

	public void StartAnimation() {
		transform.parent = null;
		DontDestroyOnLoad(transform.gameObject);
		transform.localPosition = new Vector3(20000, 20000, 20000);
		float openAnimationTime = 0.3f;
		TweenAlpha tween = TweenAlpha.Begin(Background.gameObject, openAnimationTime, 1);
		tween.from = 0;
	}
}

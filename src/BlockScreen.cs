/*
 * Fades the Background widget in over 0.3 seconds when the object awakes, detaching the object
 * from its parent and placing it at 20000 on each axis; StopAnimation fades it out, then destroys
 * the object.
 */
using UnityEngine;

public class BlockScreen : MonoBehaviour {
	public UIWidget Background;

	void Awake() {
		StartAnimation();
	}

	public void StartAnimation() {
		Debug.Log("Start animation of block screen", gameObject);
		transform.parent = null;
		transform.localPosition = new Vector3(20000, 20000, 20000);

		float duration = 0.3f;
		TweenAlpha t1 = TweenAlpha.Begin(Background.gameObject, duration, 1);
		t1.from = 0;
	}

	public void StopAnimation() {

		float duration = 0.3f;
		TweenAlpha t1 = TweenAlpha.Begin(Background.gameObject, duration, 0);
		// Remove runs only when the fade-out tween finishes, so the object stays visible until
		// then.
		EventDelegate.Set(t1.onFinished, Remove);
	}

	void Remove() {
		NGUITools.Destroy(gameObject);
	}
}

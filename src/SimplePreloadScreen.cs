/// <summary>
/// Fades its UIPanel from transparent to opaque over 0.5 s and then calls LoadStarted, then fades
/// out over 0.5 s before LoadFinished; progress is ignored.
/// </summary>
public class SimplePreloadScreen : PreloadScreen {
	protected override void _StartAnimation() {
		GetComponent<UIPanel>().alpha = 0;
		TweenAlpha tween = TweenAlpha.Begin(gameObject, 0.5f, 1);
		EventDelegate.Set(tween.onFinished, LoadStarted, true);
	}

	protected override void _EndAnimation() {
		TweenAlpha tween = TweenAlpha.Begin(gameObject, 0.5f, 0);
		EventDelegate.Set(tween.onFinished, LoadFinished, true);
	}

	protected override void _SetProgress(float progress) { }
}

/*
 * Preload screen that detaches itself, survives scene loads and fades its background in, then
 * fades in the loader and progress bar and calls LoadStarted. At the end, after a one-second
 * delay, it fades the loader and background out and then calls LoadFinished. Each completion step
 * also fires an optional public callback. Progress values go straight to the progress bar when it
 * exists.
 */
using UnityEngine;

public class LoaderPreloadScreen : PreloadScreen {
	public UIWidget Background;
	public UIWidget Loader;
	public UIProgressBar LoadingProgress;

	private float OpenAnimationTime = 0.5f;
	private float CloseAnimationTime = 0.4f;

	public System.Action onAnimationCompleted;
	public System.Action onAnimationFinishCompleted;

	public static PreloadScreen instance;

	protected override void _StartAnimation() {
		// Unparenting first makes this a root object, which DontDestroyOnLoad needs; the screen is
		// then moved far from the origin.
		transform.parent = null;
		DontDestroyOnLoad(transform.gameObject);
		transform.localPosition = new Vector3(20000, 20000, 20000);
		HideProgress();
		// The background fades from 0 to 1 over CloseAnimationTime (0.4 s).
		TweenAlpha tween = TweenAlpha.Begin(Background.gameObject, CloseAnimationTime, 1);
		tween.from = 0;
		// The true argument makes the callback fire once. Loading begins only after the background
		// is fully opaque.
		EventDelegate.Set(tween.onFinished, delegate {
			if (onAnimationCompleted != null) {
				onAnimationCompleted();
			}
			ShowProgress();
			LoadStarted();
		}, true);
	}

	private void HideProgress() {
		Loader.alpha = 0;
		LoadingProgress.alpha = 0;
		SetProgress(0);
	}

	private void ShowProgress() {
		TweenAlpha fade = TweenAlpha.Begin(Loader.gameObject, 0.3f, 1);
		fade.from = 0;

		fade = TweenAlpha.Begin(LoadingProgress.gameObject, 0.3f, 1);
		fade.from = 0;
	}

	protected override void _EndAnimation() {
		CancelInvoke("EndAnimation");
		GuiBase.ResizeScreen();
		TweenAlpha tweenLoader = TweenAlpha.Begin(Loader.gameObject, OpenAnimationTime, 0);
		TweenAlpha tweenBg = TweenAlpha.Begin(Background.gameObject, OpenAnimationTime, 0);
		// Both fade-outs start after a 1 s delay and last 0.5 s. Completion is tied to the
		// background tween, so LoadFinished runs about 1.5 s after this call.
		tweenLoader.delay = 1;
		tweenBg.delay = 1;

		EventDelegate.Set(tweenBg.onFinished, delegate {
			if (onAnimationFinishCompleted != null) {
				onAnimationFinishCompleted();
			}
			LoadFinished();
		}, true);
	}

	protected override void _SetProgress(float progress) {
		if (LoadingProgress != null) {
			LoadingProgress.value = progress;
		}
	}
}

/*
 * Preload screen that starts its background at 21 times normal scale and shrinks it to normal. It
 * then fades in the loader and progress bar, and calls LoadStarted only once the loader fade
 * completes. At the end it fades the loader and background out and calls LoadFinished when a 0.5 s
 * scale tween finishes. Like the other loaders, it detaches itself and survives scene loads.
 */
using UnityEngine;

public class ScalePreloadScreen : PreloadScreen {
	public UIWidget Loader;
	public UIWidget ScaledBackground;
	public UIProgressBar LoadingProgress;

	private float OpenAnimationTime = 0.5f;
	private float CloseAnimationTime = 0.4f;

	public System.Action onAnimationCompleted;
	public System.Action onAnimationFinishCompleted;

	protected override void _StartAnimation() {
		transform.parent = null;
		DontDestroyOnLoad(transform.gameObject);
		transform.localPosition = new Vector3(20000, 20000, 20000);
		HideProgress();
		// The background scales from 21x down to 1x over 0.4 s with ease-in. Progress appears only
		// after that finishes.
		TweenScale scaleTween = TweenScale.Begin(ScaledBackground.gameObject, CloseAnimationTime, Vector3.one);
		scaleTween.from = Vector3.one * 21;
		scaleTween.method = UITweener.Method.EaseIn;
		EventDelegate.Set(scaleTween.onFinished, delegate {
			if (onAnimationCompleted != null) {
				onAnimationCompleted();
			}
			// LoadStarted is passed in, so loading waits for the loader fade-in too, not just the
			// scale tween.
			ShowProgress(LoadStarted);
		}, true);
	}

	private void HideProgress() {
		Loader.alpha = 0;
		// The widget is looked up on the progress bar's object and null-checked before its alpha
		// is cleared.
		UIWidget progressWidget = LoadingProgress.GetComponent<UIWidget>();
		if (progressWidget != null) {
			progressWidget.alpha = 0;
		}
		SetProgress(0);
	}

	private void ShowProgress(System.Action startLoading) {
		TweenAlpha loaderFade = TweenAlpha.Begin(Loader.gameObject, 0.3f, 1);
		loaderFade.from = 0;

		TweenAlpha progressFade = TweenAlpha.Begin(LoadingProgress.gameObject, 0.3f, 1);
		progressFade.from = 0;
	
		// Only the loader fade drives startLoading. Both fades last 0.3 s and start together, so
		// they end together.
		EventDelegate.Set(loaderFade.onFinished, delegate {
			if (startLoading != null) {
				startLoading();
			}
		}, true);
	}

	protected override void _EndAnimation() {
		CancelInvoke("EndAnimation");
		GuiBase.ResizeScreen();
		// The loader and background fade out over OpenAnimationTime (0.5 s).
		TweenAlpha.Begin(Loader.gameObject, OpenAnimationTime, 0);
		TweenAlpha.Begin(ScaledBackground.gameObject, OpenAnimationTime, 0);
		// This scale tween runs from 21x to 21x, so it changes nothing visible. Its onFinished
		// gives LoadFinished the same 0.5 s timing as the fades.
		TweenScale scaleTween = TweenScale.Begin(ScaledBackground.gameObject, OpenAnimationTime, Vector3.one * 21);
		scaleTween.from = Vector3.one * 21;
		scaleTween.method = UITweener.Method.EaseIn;
		EventDelegate.Set(scaleTween.onFinished, delegate {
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

/*
 * Backdrop for a popup. On Start it looks on its parent for an IngamePopupGeneral, TextAnimation
 * or ConfigPanel, registers with the popup, resets its transform and fades in. Close passes to the
 * first of those it found, in that order, and destroys the parent when none is found. Subclasses
 * provide the widget. Here GetWidgetObject returns null, so neither animation method tweens
 * anything.
 */
using UnityEngine;

public class WindowBackgroundCloserGeneral : ScreenSizeListener
{
	internal IngamePopupGeneral ingamePopup;
	TextAnimation textAnimation;
	internal ConfigPanel configPanel;
	public const float BackgroundScale = 3.0f;
	public bool closeOnClick = false;
	public bool ignoreGuiSettings = false;

	internal float originalAlpha;

	void Awake()
	{
		base.Awake();
		ApplyGuiSettings(GuiSettings.GetInstance());

		transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
		transform.localScale = Vector3.one;
	}

	protected internal virtual void GetNeededComponents()
	{
		if(ingamePopup != null)
		{
			// On the first call, ingamePopup has not been looked up yet, so this registration is
			// repeated in Start.
			ingamePopup.windowBackgroundCloser = this;
		}

		if (transform.parent != null)
		{
			ingamePopup = transform.parent.GetComponent<IngamePopupGeneral>();
			textAnimation = transform.parent.GetComponent<TextAnimation>();
			configPanel = transform.parent.GetComponent<ConfigPanel>();
		}

		GetWidgetObject();
	}

	void Start()
	{
		GetNeededComponents();

		if (ingamePopup != null)
		{
			ingamePopup.windowBackgroundCloser = this;
		}

		OnResize();
		StartAnimation();
	}

	internal void StartAnimation(float duration = 0.50f, bool forced = false)
	{
		// Returning here in edit mode keeps the tween off the object, since the class also runs in
		// the editor.
		if (!Application.isPlaying)
		{
			return;
		}

		if (!GuiSettings.HasBackgroundAlphaAnimation() && !forced)
		{
			return;
		}

		if (GetWidgetObject() != null)
		{
			// Begin tweens toward originalAlpha. From is then set to 0, so the fade always starts
			// transparent.
			TweenAlpha tweenAlpha = TweenAlpha.Begin(gameObject, duration, originalAlpha);
			tweenAlpha.Sample(0f, false);
			tweenAlpha.from = 0f;
			tweenAlpha.method = UITweener.Method.EaseOut;

			NGUITools.SetActiveSelf(gameObject, true);
		}
	}

	internal void EndAnimation(float showHideTime)
	{
		// ignoreGuiSettings affects only the fade-out. StartAnimation never checks it.
		if (ignoreGuiSettings)
		{
			return;
		}

		if (!GuiSettings.HasBackgroundAlphaAnimation())
		{
			return;
		}

		if (!Application.isPlaying)
		{
			return;
		}

		if(GetWidgetObject() == null)
		{
			return;
		}

		TweenAlpha.Begin(gameObject, showHideTime, 0f);

		TweenPosition[] tweenPositions = GetComponentsInChildren<TweenPosition>();
		for (int i = 0; i < tweenPositions.Length; i++)
		{
			Vector3 vFrom = tweenPositions[i].from;

			// Sends each child position tween back to its from point over the same time as the
			// fade.
			TweenPosition.Begin(tweenPositions[i].gameObject, showHideTime, vFrom).method = UITweener.Method.EaseInOut;
		}
	}

	protected override void OnResize()
	{
		transform.localScale = Vector3.one;
		transform.localPosition = Vector3.zero;
	}

	void Close(GameObject go)
	{
		Close();
	}

	public void Close()
	{
		if (ingamePopup != null)
		{
			ingamePopup.Close();
		}
		else if (textAnimation != null)
		{
			textAnimation.Close();
		}
		else if (configPanel != null)
		{
			configPanel.HideSecondLevel(false);
		}
		else
		{
			// Reached when none of the three parent components exists. transform.parent is
			// dereferenced here, so the object must have a parent.
			NGUITools.DestroyImmediate(transform.parent.gameObject);
		}
	}

	public void ApplyGuiSettings(GuiSettings guiSettings)
	{
	}

	protected internal virtual void DestroyColliderClones()
	{
	}

	protected internal virtual void Disable()
	{
		NGUITools.SetActiveSelf(gameObject, false);
	}

	public void SlowHide(float timeToAnimate)
	{
		TweenAlpha tweenAlpha = TweenAlpha.Begin(gameObject, timeToAnimate, 0f);
		// When the fade to 0 ends, the overridable Disable runs, so a subclass can clear its
		// widget before the object is deactivated.
		EventDelegate.Set(tweenAlpha.onFinished, Disable, true);
	}

	protected internal virtual Color GetWidgetColor()
	{
		return Color.black;
	}

	protected internal virtual void SetSample(WindowBackgroundCloserGeneral windowBackgroundCloser)
	{
	}

	protected internal virtual GameObject GetWidgetObject()
	{
		return null;
	}
}

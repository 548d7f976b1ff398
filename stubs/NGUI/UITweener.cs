// Stands in for NGUI's UITweener: the base of the Tween* components. Each frame it moves its factor
// from 0 to 1 (after the delay, over duration, as the style says), eases it with the method, and
// hands it to the tween's OnUpdate; at the end of a Once run it stops and runs onFinished with
// UITweener.current set (one-shot delegates leave the list).
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	// BubblingIn and BubblingOut are the project's: they overshoot the end (In) or the start (Out).
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut, BubblingIn, BubblingOut }
	public enum Style { Once, Loop, PingPong }

	public static UITweener current;

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public AnimationCurve animationCurve;
	public bool ignoreTimeScale = true;
	public float delay;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool mStarted;
	float mStartTime;
	float mDuration;
	float mAmountPerDelta = 1000f;
	float mFactor;

	public float amountPerDelta
	{
		get
		{
			if (mDuration != duration)
			{
				mDuration = duration;
				mAmountPerDelta = Mathf.Abs(duration > 0f ? 1f / duration : 1000f) * (mAmountPerDelta < 0f ? -1f : 1f);
			}
			return mAmountPerDelta;
		}
	}

	public float tweenFactor
	{
		get { return mFactor; }
		set { mFactor = Mathf.Clamp01(value); }
	}

	void Start() { Update(); }

	void Update()
	{
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		float time = ignoreTimeScale ? Time.realtimeSinceStartup : Time.time;
		if (!mStarted)
		{
			delta = 0f;
			mStarted = true;
			mStartTime = time + delay;
		}
		if (time < mStartTime) return;

		mFactor += duration == 0f ? 1f : amountPerDelta * delta;
		if (style == Style.Loop)
		{
			if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
				mAmountPerDelta = -mAmountPerDelta;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mFactor -= Mathf.Floor(mFactor);
				mAmountPerDelta = -mAmountPerDelta;
			}
		}

		if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			Finish();
		}
		else Sample(mFactor, false);
	}

	// The list is swapped out while it runs, so a callback may set up the next run's onFinished.
	void Finish()
	{
		if (current == this || onFinished == null) return;
		UITweener before = current;
		current = this;
		List<EventDelegate> running = onFinished;
		onFinished = new List<EventDelegate>();
		EventDelegate.Execute(running);
		foreach (EventDelegate d in running)
			if (d != null && !d.oneShot && !onFinished.Contains(d)) onFinished.Add(d);
		current = before;
	}

	public void Sample(float factor, bool isFinished)
	{
		float val = Ease(Mathf.Clamp01(factor));
		if (animationCurve != null) val = animationCurve.Evaluate(val);
		OnUpdate(val, isFinished);
	}

	float Ease(float val)
	{
		const float back = 1.70158f;
		switch (method)
		{
			case Method.EaseIn: return 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val));
			case Method.EaseOut: return Mathf.Sin(0.5f * Mathf.PI * val);
			case Method.EaseInOut: return val - Mathf.Sin(val * 2f * Mathf.PI) / (2f * Mathf.PI);
			case Method.BounceIn: return 1f - Bounce(1f - val);
			case Method.BounceOut: return Bounce(val);
			case Method.BubblingIn: { float v = val - 1f; return 1f + v * v * ((back + 1f) * v + back); }
			case Method.BubblingOut: return val * val * ((back + 1f) * val - back);
		}
		return val;
	}

	// Falls to 1 and bounces three times, smaller each time.
	static float Bounce(float val)
	{
		if (val < 1f / 2.75f) return 7.5625f * val * val;
		if (val < 2f / 2.75f) { val -= 1.5f / 2.75f; return 7.5625f * val * val + 0.75f; }
		if (val < 2.5f / 2.75f) { val -= 2.25f / 2.75f; return 7.5625f * val * val + 0.9375f; }
		val -= 2.625f / 2.75f;
		return 7.5625f * val * val + 0.984375f;
	}

	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }

	public void Play(bool forward)
	{
		mAmountPerDelta = Mathf.Abs(amountPerDelta) * (forward ? 1f : -1f);
		if (!enabled)
		{
			enabled = true;
			mStarted = false;
		}
	}

	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = amountPerDelta < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	// A tween of no duration takes its end value at once.
	protected void JumpIfInstant()
	{
		if (duration > 0f) return;
		Sample(1f, true);
		enabled = false;
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	// Adds the tweener to the object (or reuses the one there), resets it and starts it forwards.
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mAmountPerDelta = Mathf.Abs(comp.amountPerDelta);
		comp.style = Style.Once;
		comp.delay = 0f;
		comp.enabled = true;
		return comp;
	}
}

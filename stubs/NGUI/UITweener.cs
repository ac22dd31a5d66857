// Stand-in for NGUI (Tasharen Entertainment's UI kit): tweens (UITweener, TweenPosition, TweenScale, TweenAlpha).
// Linear tweens advanced in Update by Time.deltaTime / duration; both the 2.x and 3.x play/reset calls are given.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }

	public Style style = Style.Once;
	public float duration = 1f;
	public float delay;

	float mFactor;
	float mDir = 1f;
	bool mStarted;
	float mWaited;

	protected abstract void OnUpdate(float factor);

	public void Play(bool forward)
	{
		mDir = forward ? 1f : -1f;
		enabled = true;
	}

	public void Play() { Play(true); }
	public void PlayForward() { Play(true); }

	// Back to the start of the current direction, sampled at once; the delay counts again.
	public void Reset()
	{
		mStarted = false;
		mFactor = mDir < 0f ? 1f : 0f;
		OnUpdate(mFactor);
	}

	public void ResetToBeginning() { Reset(); }

	protected void Update()
	{
		if (!enabled) return;
		float dt = Time.deltaTime;
		if (!mStarted) { mStarted = true; mWaited = 0f; }
		if (mWaited < delay)
		{
			mWaited += dt;
			if (mWaited < delay) return;
			dt = mWaited - delay;
		}

		mFactor += (duration > 0f ? dt / duration : 1f) * mDir;

		if (style == Style.Loop)
		{
			if (mFactor > 1f || mFactor < 0f) mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f) { mFactor = Mathf.Clamp01(2f - mFactor); mDir = -1f; }
			else if (mFactor < 0f) { mFactor = Mathf.Clamp01(-mFactor); mDir = 1f; }
		}
		else if ((mDir > 0f && mFactor >= 1f) || (mDir < 0f && mFactor <= 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			OnUpdate(mFactor);
			enabled = false;
			return;
		}
		OnUpdate(mFactor);
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float f)
	{
		transform.localPosition = from * (1f - f) + to * f;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float f)
	{
		transform.localScale = from * (1f - f) + to * f;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float f)
	{
		float a = from * (1f - f) + to * f;
		foreach (UIWidget w in GetComponents<UIWidget>()) w.alpha = a;
	}
}

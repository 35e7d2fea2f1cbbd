// Stand-in for NGUI's tweens: UITweener (linear, played once, on unscaled time), TweenAlpha and
// TweenScale.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public static UITweener current;

	public float delay = 0f;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool mStarted = false;
	float mDelayLeft = 0f;
	float mFactor = 0f;

	protected virtual void Start() { Update(); }

	protected void Update()
	{
		float delta = Time.unscaledDeltaTime;
		if (!mStarted)
		{
			mStarted = true;
			mDelayLeft = delay;
			if (mDelayLeft > 0f) return;
		}
		else if (mDelayLeft > 0f)
		{
			mDelayLeft -= delta;
			if (mDelayLeft > 0f) return;
		}

		mFactor += Mathf.Abs(duration > 0f ? 1f / duration : 1000f) * delta;

		if (duration == 0f || mFactor > 1f)
		{
			mFactor = Mathf.Clamp01(mFactor);
			OnUpdate(mFactor, true);
			enabled = false;
			if (current == this) return;
			UITweener before = current;
			current = this;
			try
			{
				// Like NGUI: run a copy, then keep the delegates that are not one-shot.
				List<EventDelegate> temp = onFinished;
				onFinished = new List<EventDelegate>();
				EventDelegate.Execute(temp);
				foreach (EventDelegate ed in temp)
					if (ed != null && !ed.oneShot && !onFinished.Contains(ed)) onFinished.Add(ed);
			}
			finally { current = before; }
		}
		else OnUpdate(mFactor, false);
	}

	protected virtual void OnDisable() { mStarted = false; }

	public void PlayForward()
	{
		if (!enabled)
		{
			enabled = true;
			mStarted = false;
		}
		Update();
	}

	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = 0f;
		OnUpdate(0f, false);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	UIRect mRect;
	bool mCached;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (!mCached)
		{
			mCached = true;
			mRect = GetComponent<UIRect>();
			// This stub fades only a UIRect on the object or under it, while NGUI's TweenAlpha
			// also fades a SpriteRenderer or a renderer's material when no UIRect is on the
			// object.
			if (mRect == null) mRect = GetComponentInChildren<UIRect>();
		}
		if (mRect != null) mRect.alpha = Mathf.Lerp(from, to, factor);
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor, bool isFinished) { transform.localScale = from * (1f - factor) + to * factor; }
}

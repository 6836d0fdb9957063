// Stand-in for NGUI 3.x tweens (UITweener, TweenAlpha, TweenColor, SpringPosition): values move over the
// simulated Time.deltaTime in Update; onFinished runs when a tween ends.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Unlike NGUI's UITweener, there is no delay, loop or ping-pong style, easing method or animation
/// curve: each tween plays once, linearly, on scaled Time.deltaTime.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	static UITweener current;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	float mDuration;
	float mAmountPerDelta = 1000f;
	float mFactor;

	float amountPerDelta
	{
		get
		{
			if (mDuration != duration)
			{
				mDuration = duration;
				mAmountPerDelta = Mathf.Abs(duration > 0f ? 1f / duration : 1000f) * Mathf.Sign(mAmountPerDelta);
			}
			return mAmountPerDelta;
		}
	}

	protected virtual void Start() { Update(); }

	void Update()
	{
		mFactor += amountPerDelta * Time.deltaTime;
		if (duration == 0f || mFactor > 1f || mFactor < 0f)
		{
			mFactor = Mathf.Clamp01(mFactor);
			OnUpdate(mFactor);
			enabled = false;
			EventDelegate.Execute(ref current, this, onFinished);
		}
		else OnUpdate(mFactor);
	}

	protected abstract void OnUpdate(float factor);

	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }

	public void Play(bool forward)
	{
		mAmountPerDelta = Mathf.Abs(amountPerDelta);
		if (!forward) mAmountPerDelta = -mAmountPerDelta;
		enabled = true;
		Update();
	}

	public void ResetToBeginning()
	{
		mFactor = amountPerDelta < 0f ? 1f : 0f;
		OnUpdate(mFactor);
	}

	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mAmountPerDelta = Mathf.Abs(comp.amountPerDelta);
		comp.enabled = true;
		return comp;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float factor)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.alpha = Mathf.Lerp(from, to, factor);
	}
}

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	UIWidget widget { get { UIWidget w = GetComponent<UIWidget>(); return w != null ? w : GetComponentInChildren<UIWidget>(); } }

	public Color value
	{
		get { UIWidget w = widget; return w != null ? w.color : Color.white; }
		set { UIWidget w = widget; if (w != null) w.color = value; }
	}

	protected override void OnUpdate(float factor) { value = Color.Lerp(from, to, factor); }

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = Begin<TweenColor>(go, duration);
		comp.from = comp.value;
		comp.to = color;
		if (duration <= 0f) { comp.OnUpdate(1f); comp.enabled = false; }
		return comp;
	}
}

/// <summary>
/// This stub moves only the local position, whereas NGUI's SpringPosition also has worldSpace,
/// ignoreTimeScale and a static Begin.
/// </summary>
public class SpringPosition : MonoBehaviour
{
	public delegate void OnFinished();
	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	[System.NonSerialized] public OnFinished onFinished;
	float mThreshold;

	void Update()
	{
		Transform t = transform;
		if (mThreshold == 0f) mThreshold = (target - t.localPosition).sqrMagnitude * 0.00001f;
		int ms = Mathf.RoundToInt(Mathf.Min(Time.deltaTime, 1f) * 1000f);
		t.localPosition = Vector3.Lerp(t.localPosition, target, 1f - Mathf.Pow(Mathf.Max(0f, 1f - 0.001f * strength), ms));
		if (mThreshold >= (target - t.localPosition).sqrMagnitude)
		{
			t.localPosition = target;
			if (onFinished != null) onFinished();
			enabled = false;
		}
	}
}

// Stand-in for NGUI's UITweener: base of the tweens, run on the frame loop for their duration, then disabled after their finish handlers.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseOut,
		EaseInOut,
	}

	public Method method = Method.Linear;
	public bool ignoreTimeScale = true;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor;

	void Update()
	{
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		mFactor = duration > 0f ? mFactor + delta / duration : 1f;
		if (mFactor >= 1f)
		{
			mFactor = 1f;
			Sample(1f, true);
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
		else
		{
			Sample(mFactor, false);
		}
	}

	/// <summary>
	/// Applies the tween at a point of its run, from 0 (start) to 1 (end), through its method's curve.
	/// </summary>
	public void Sample(float factor, bool isFinished)
	{
		float val = factor;
		if (method == Method.EaseOut)
		{
			val = (float)Math.Sin(0.5 * Math.PI * factor);
		}
		else if (method == Method.EaseInOut)
		{
			val = factor - (float)(Math.Sin(factor * 2.0 * Math.PI) / (2.0 * Math.PI));
		}
		OnUpdate(val, isFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	public void SetOnFinished(EventDelegate.Callback del)
	{
		onFinished.Clear();
		EventDelegate.Add(onFinished, del);
	}

	public void AddOnFinished(EventDelegate.Callback del)
	{
		EventDelegate.Add(onFinished, del);
	}

	public void ResetToBeginning()
	{
		mFactor = 0f;
		Sample(0f, false);
	}

	/// <summary>
	/// Gets or adds the tween on go and starts it over for the duration, with no finish handlers.
	/// </summary>
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null)
		{
			comp = go.AddComponent<T>();
		}
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.onFinished.Clear();
		comp.enabled = true;
		return comp;
	}
}

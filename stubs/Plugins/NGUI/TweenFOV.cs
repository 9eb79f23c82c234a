// Stand-in for NGUI's TweenFOV: changes the field of view of the camera on its object.
using UnityEngine;

public class TweenFOV : UITweener
{
	public float from = 45f;
	public float to = 45f;

	public float value
	{
		get
		{
			Camera cam = GetComponent<Camera>();
			return cam != null ? cam.fieldOfView : to;
		}
		set
		{
			Camera cam = GetComponent<Camera>();
			if (cam != null)
			{
				cam.fieldOfView = value;
			}
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = from + (to - from) * factor;
	}

	public static TweenFOV Begin(GameObject go, float duration, float to)
	{
		TweenFOV comp = Begin<TweenFOV>(go, duration);
		comp.from = comp.value;
		comp.to = to;
		return comp;
	}
}

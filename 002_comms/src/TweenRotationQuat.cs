using UnityEngine;

/// <summary>
/// Tweens an object's local rotation from one quaternion to another by spherical interpolation.
/// </summary>
public class TweenRotationQuat : UITweener
{
	public Quaternion from = Quaternion.identity;
	public Quaternion to = Quaternion.identity;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localRotation = Quaternion.Slerp(from, to, factor);
	}

	public static TweenRotationQuat Begin(GameObject go, float duration, Quaternion rotation)
	{
		TweenRotationQuat tween = UITweener.Begin<TweenRotationQuat>(go, duration);
		tween.from = go.transform.localRotation;
		tween.to = rotation;
		return tween;
	}
}

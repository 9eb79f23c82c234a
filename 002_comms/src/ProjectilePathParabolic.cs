using UnityEngine;

/// <summary>
/// An arc through the focus height half way, a parabola over the straight line.
/// </summary>
public class ProjectilePathParabolic : ProjectilePath
{
	private float focusHeight;

	public void SetFocusHeight(float height)
	{
		focusHeight = height;
	}

	protected override Vector3 GetPosition(float progress)
	{
		Vector3 position = Vector3.Lerp(start, target, progress);
		// The line's own height at the middle is taken away, so the peak is at the focus height.
		float lift = focusHeight - (start.z + target.z) * 0.5f;
		position.z += 4f * lift * progress * (1f - progress);
		return position;
	}
}

using UnityEngine;

/// <summary>
/// A rocket: it climbs out of the launcher first, then bends over and dives at the target.
/// </summary>
public class ProjectilePathRocket : ProjectilePath
{
	/// <summary>
	/// How high over the launcher the rocket climbs, as a share of the distance to the target.
	/// </summary>
	private const float CLIMB_SHARE = 0.35f;

	protected override Vector3 GetPosition(float progress)
	{
		// A quadratic curve whose control point sits over the launcher.
		float distance = Vector3.Distance(new Vector3(start.x, start.y, 0f), new Vector3(target.x, target.y, 0f));
		Vector3 control = start + new Vector3(0f, 0f, distance * CLIMB_SHARE + 1f);
		float u = 1f - progress;
		return u * u * start + 2f * u * progress * control + progress * progress * target;
	}
}

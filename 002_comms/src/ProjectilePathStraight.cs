using UnityEngine;

/// <summary>
/// A straight line from the muzzle to the target.
/// </summary>
public class ProjectilePathStraight : ProjectilePath
{
	protected override Vector3 GetPosition(float progress)
	{
		return Vector3.Lerp(start, target, progress);
	}
}

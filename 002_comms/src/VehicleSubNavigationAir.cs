using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// Flies straight from point to point at its flight height.
/// </summary>
public class VehicleSubNavigationAir : VehicleSubNavigation
{
	private float height;

	public void SetData(float speed, float height)
	{
		this.speed = speed;
		this.height = height;
	}

	public override void SetTechnique(TechniqueTemplate technique)
	{
		base.SetTechnique(technique);
		TechniqueAir air = technique as TechniqueAir;
		if (air != null)
		{
			height = air.flightHeight;
		}
	}

	public override void AppendTargetPosition(Vector3 position)
	{
		position.z = height;
		base.AppendTargetPosition(position);
	}

	public void ClearPath()
	{
		points.Clear();
	}

	/// <summary>
	/// The point being flown to has been reached (no point left to fly to).
	/// </summary>
	public bool TargetReached()
	{
		return points.Count == 0 || (points[0] - entity.CenterPosition).sqrMagnitude < 0.01f;
	}
}

/*
 * Flies above the map. When it is not travelling, it counts down a rest of 2 to 6 seconds and then
 * picks a new target up to 4 units away on each axis, clamped inside the world, at its current
 * height.
 */
using UnityEngine;

/// <summary>
/// A builder drone: it hovers over the village, drifting from one spot to the next.
/// </summary>
public class DroneNav : EntityNavigation
{
	private float restLeft;

	public override void SetParent(TileEntity parent)
	{
		base.SetParent(parent);
		Position.SetFlyingOverride(true);
	}

	public override void Tick(float deltaTime)
	{
		if (Travelling)
		{
			ApplyNavigation(deltaTime);
			return;
		}
		restLeft -= deltaTime;
		if (restLeft <= 0f)
		{
			restLeft = World.Random.Range(2f, 6f);
			float x = Mathf.Clamp(CenterPosition.x + World.Random.Range(-4f, 4f), 0f, Setup.Width - 1);
			float y = Mathf.Clamp(CenterPosition.y + World.Random.Range(-4f, 4f), 0f, Setup.Height - 1);
			SetTravelTarget(new Vector3(x, y, CenterPosition.z));
		}
	}

	public override float WalkSpeed
	{
		get
		{
			float speed = base.WalkSpeed;
			// Falls back to 1 when the base speed is zero or less, so a drone can always reach its
			// target.
			return speed > 0f ? speed : 1f;
		}
	}

	private WorldSetup Setup
	{
		get { return World.Setup; }
	}
}

/*
 * Keeps a flying troop making repeated strafing passes at its current target. SetParent switches
 * on the flying override, builds an air sub-navigation from the troop's speed and flight height,
 * and picks a first target. Tick picks a new target whenever the current one is missing, removed
 * or untargetable. ApplyNavigation lays a fresh pass each time the previous one ends, so passes
 * repeat and there is no completion state.
 */
using System.Collections.Generic;
using UnityEngine;

public class EntityFlyerNavigation : EntityNavigation
{
	private Vector3 prevUp = Vector3.up;

	private VehicleSubNavigationAir airNavigation;

	private bool prevLeft;

	private Vector3 prevVelocity;

	public override void SetParent(TileEntity parent)
	{
		base.SetParent(parent);
		base.Entity.Position.SetFlyingOverride(true);
		airNavigation = new VehicleSubNavigationAir();
		airNavigation.Init(base.Entity);
		airNavigation.SetData(TroopUtils.GetSpeed(base.Entity.TemplateAsTroop), TroopUtils.GetFlightHeight(base.Entity.TemplateAsTroop));
		FindAndSetTargetNav(null);
		base.Entity.Position.FaceToTarget();
	}

	protected override void OnPreferenceOverrideChanged()
	{
		base.OnPreferenceOverrideChanged();
		// A null or empty override list leaves the current target and path alone; otherwise both
		// are reset.
		if (OverridePreferences == null || OverridePreferences.Length <= 0)
		{
			return;
		}
		TileLogger.LogNav(this, () => "OnPreferenceOverrideChanged");
		SetTargetEntity(null);
		ResetNavigation();
	}

	public override void Tick(float deltaTime)
	{
		if (base.TargetEntity == null || base.TargetEntity.IsRemoved || !base.TargetEntity.Targetable)
		{
			FindAndSetTargetNav(null);
			if (base.TargetEntity != null && !base.TargetEntity.IsRemoved && base.TargetEntity.Targetable)
			{
				CalcStrafeRun();
			}
		}
		ApplyNavigation(deltaTime);
	}

	private void CalcStrafeRun()
	{
		// With no target, the aim point is one facing step behind the entity. A target instead
		// gives an aim point shifted by up to half its physical radius in x and in y.
		Vector3 target = base.Entity.CenterPosition - base.Entity.Position.Facing;
		float targetRadius;
		if (base.TargetEntity != null)
		{
			target = base.TargetEntity.CenterPosition;
			targetRadius = EntityTemplateCommonUtils.GetPhysicalRadius(base.TargetEntity.Template);
			if (targetRadius > 0f)
			{
				target.x += base.Entity.World.Random.Range(targetRadius * -0.5f, targetRadius * 0.5f);
				target.y += base.Entity.World.Random.Range(targetRadius * -0.5f, targetRadius * 0.5f);
			}
		}
		List<Vector3> path = new List<Vector3>();
		// The path starts half a facing length ahead and then runs 3 more facing lengths straight
		// on.
		Vector3 point = base.Entity.CenterPosition + base.Entity.Position.Facing * 0.5f;
		path.Add(point);
		Vector3 from = point;
		point += base.Entity.Position.Facing * 3f;
		path.Add(point);
		Vector3 to = target - from;
		float angleToTarget = Vector3.Angle(point - from, to);
		Vector3 turnAxis = Vector3.Cross(point - from, to);
		int turnSign = 1;
		// A positive cross z means the target lies to the left, so turnSign becomes -1, which
		// makes the sidesteps below turn toward the target.
		if (turnAxis.z > 0f)
		{
			turnSign = -1;
		}
		// Adds up to 11 turning steps while the heading is more than 60° off the target. Each step
		// extends the last segment by a quarter of its length and adds a unit sidestep.
		for (int i = 10; angleToTarget > 60f && i >= 0; i--)
		{
			Vector3 sideStep = Vector3.Cross(point - from, new Vector3(0f, 0f, turnSign)).normalized;
			Vector3 nextPoint = point + (point - from) * 0.25f + sideStep;
			from = point;
			point = nextPoint;
			to = target - from;
			angleToTarget = Vector3.Angle(point - from, to);
			path.Add(point);
		}
		Vector3 toTarget = target - point;
		Vector3 direction = toTarget.normalized;
		float magnitude = toTarget.magnitude;
		// Fills the straight run with points every 3 units. With 10 units left, points land at 1,
		// 4 and 7, followed by the target itself.
		for (int j = 1; (float)j < magnitude; j += 3)
		{
			path.Add(point + direction * j);
		}
		path.Add(target);
		// The old path is cleared so that the new pass starts at path[0] rather than after
		// leftover points.
		airNavigation.ClearPath();
		airNavigation.SetTargetPosition(path[0]);
		for (int k = 1; k < path.Count; k++)
		{
			airNavigation.AppendTargetPosition(path[k]);
		}
	}

	protected override void ApplyNavigation(float deltaTime)
	{
		// The new pass is laid before Drive, so this frame already follows it.
		if (airNavigation.TargetReached() || airNavigation.HasReachedEndOfPath())
		{
			CalcStrafeRun();
		}
		airNavigation.Drive(deltaTime);
	}

	protected override Vector3 GetProjectedViewPosInternal(float deltaTime)
	{
		Vector3 result = airNavigation.GetProjectedViewPosition(deltaTime);
		result.y = base.Entity.CenterPosition.z;
		return result;
	}

	protected override Quaternion GetProjectedViewOrientationInternal(float deltaTime)
	{
		// Uses the same banking as the jet, eased at 6 rad per second, but with no start delay.
		if (base.Entity.Position.LastFacing != Vector3.zero)
		{
			Vector3 forward = base.GetProjectedViewOrientationInternal(deltaTime) * Vector3.forward;
			Vector3 right = base.GetProjectedViewOrientationInternal(deltaTime) * Vector3.right;
			Vector2 lhs = new Vector2(base.Entity.Position.LastFacing.x, base.Entity.Position.LastFacing.y);
			Vector2 rhs = new Vector2(base.Entity.Position.Facing.x, base.Entity.Position.Facing.y);
			float turnAngle = Vector3.Angle(rhs, lhs);
			Vector3 turnAxis = Vector3.Cross(rhs, lhs);
			if (turnAxis.z < 0f)
			{
				turnAngle = 0f - turnAngle;
			}
			Vector3 bankedUp = Vector3.RotateTowards(Vector3.up, right, turnAngle * 0.1f, 0f);
			prevUp = Vector3.RotateTowards(prevUp, bankedUp, Time.deltaTime * 6f, 0f);
			return Quaternion.LookRotation(forward, prevUp);
		}
		return base.GetProjectedViewOrientationInternal(deltaTime);
	}
}

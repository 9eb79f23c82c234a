using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Flyer that keeps circling its current target, building a turning strafe path each time the path
/// ends.
/// </summary>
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
		// A target is replaced only once removed or untargetable; the path is rebuilt only when
		// the new one is valid.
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
		// With no target, aims just behind the current position.
		Vector3 target = base.Entity.CenterPosition - base.Entity.Position.Facing;
		float num;
		if (base.TargetEntity != null)
		{
			target = base.TargetEntity.CenterPosition;
			num = EntityTemplateCommonUtils.GetPhysicalRadius(base.TargetEntity.Template);
			if (num > 0f)
			{
				// Aim point jittered by up to half the target's physical radius so flyers don't
				// all pass over the same spot; uses the world's random source.
				target.x += (float)base.Entity.World.Random.Range(num * -0.5f, num * 0.5f);
				target.y += (float)base.Entity.World.Random.Range(num * -0.5f, num * 0.5f);
			}
		}
		List<Vector3> list = new List<Vector3>();
		Vector3 vector = base.Entity.CenterPosition + base.Entity.Position.Facing * 0.5f;
		list.Add(vector);
		Vector3 from = vector;
		vector += base.Entity.Position.Facing * 3f;
		list.Add(vector);
		Vector3 to = target - from;
		float num2 = Vector3.Angle(vector - from, to);
		Vector3 vector2 = Vector3.Cross(vector - from, to);
		int num3 = 1;
		if (vector2.z > 0f)
		{
			num3 = -1;
		}
		// Turns in small steps (at most 11) until the heading is within 60 degrees of the target,
		// turning towards the side the cross product gives.
		for (int i = 10; num2 > 60f && i >= 0; i--)
		{
			Vector3 normalized = Vector3.Cross(vector - from, new Vector3(0f, 0f, num3)).normalized;
			Vector3 vector3 = vector + (vector - from) * 0.25f + normalized;
			from = vector;
			vector = vector3;
			to = target - from;
			num2 = Vector3.Angle(vector - from, to);
			list.Add(vector);
		}
		Vector3 vector4 = target - vector;
		Vector3 normalized2 = vector4.normalized;
		float magnitude = vector4.magnitude;
		// Straight run to the target with points every 3 units.
		for (int j = 1; (float)j < magnitude; j += 3)
		{
			list.Add(vector + normalized2 * j);
		}
		list.Add(target);
		airNavigation.ClearPath();
		airNavigation.SetTargetPosition(list[0]);
		for (int k = 1; k < list.Count; k++)
		{
			airNavigation.AppendTargetPosition(list[k]);
		}
	}

	protected override void ApplyNavigation(float deltaTime)
	{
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
		if (base.Entity.Position.LastFacing != Vector3.zero)
		{
			Vector3 vector = base.GetProjectedViewOrientationInternal(deltaTime) * Vector3.forward;
			Vector3 vector2 = base.GetProjectedViewOrientationInternal(deltaTime) * Vector3.right;
			Vector2 lhs = new Vector2(base.Entity.Position.LastFacing.x, base.Entity.Position.LastFacing.y);
			Vector2 rhs = new Vector2(base.Entity.Position.Facing.x, base.Entity.Position.Facing.y);
			float num = Vector3.Angle(rhs, lhs);
			Vector3 vector3 = Vector3.Cross(rhs, lhs);
			if (vector3.z < 0f)
			{
				num = 0f - num;
			}
			Vector3 vector4 = Vector3.RotateTowards(Vector3.up, vector2, num * 0.1f, 0f);
			prevUp = Vector3.RotateTowards(prevUp, vector4, Time.deltaTime * 6f, 0f);
			return Quaternion.LookRotation(vector, prevUp);
		}
		return base.GetProjectedViewOrientationInternal(deltaTime);
	}
}

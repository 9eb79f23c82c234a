/*
 * Runs a ground gunner technique. StartTechnique builds a pathed vehicle sub-navigation and picks
 * a target. Each Tick updates an idle timer and the fire and end countdowns, then DoNavigation
 * either drives toward the target or casts the technique's ability at it. A cast is chosen when
 * the aim point is in range and castable, or when the entity has been idle longer than the
 * configured stuck timeout. IsComplete requires numHits finished casts and an expired post-firing
 * delay.
 */
using com.torvinex.wolf.config;
using UnityEngine;

public class EntityGunnerNavigation : TechniqueNavigation
{
	private bool doneSpecialAttack;

	private bool donePostSpecialAttack;

	private TechniqueGunner technique;

	private float timeTurning;

	private VehicleSubNavigation _vehicleSubNavigation;

	private int numHitsDone;

	private float fireCountdown;

	private float endCountdown;

	private float idleTime;

	private bool reversing;

	private bool drivingThisFrame;

	/// <summary>
	/// Offset from the target's center to the aimed location. It is set only for location-targeting
	/// techniques when the owner is not the world's defensive owner, and it is added to the aim and
	/// drive points.
	/// </summary>
	private Vector3 targetOffset;

	private Vector3 lastPosition;

	public override bool IsComplete()
	{
		if (numHitsDone >= technique.numHits)
		{
			return endCountdown <= 0f;
		}
		return false;
	}

	public override void StartTechnique(Vector2 targetPosition, TechniqueTemplate tech)
	{
		base.StartTechnique(targetPosition, tech);
		technique = tech as TechniqueGunner;
		_vehicleSubNavigation = new VehicleSubNavigationPathed();
		_vehicleSubNavigation.Init(Entity);
		_vehicleSubNavigation.SetTechnique(tech);
		FindSpecialAttackTarget(new Vector3(targetPosition.x, targetPosition.y));
		fireCountdown = technique.delayBeforeFiring;
		endCountdown = technique.delayAfterFiring;
		if (tech.targetsLocation && TargetEntity != null && World.DefensiveOwner != Owner)
		{
			targetOffset = new Vector3(targetPosition.x, targetPosition.y) - TargetEntity.CenterPosition;
			if (_vehicleSubNavigation != null)
			{
				_vehicleSubNavigation.SetTargetPosition(targetPosition);
			}
		}
	}

	public override void EndTechnique()
	{
	}

	public override void Tick(float deltaTime)
	{
		TickIdleTime(deltaTime);
		if (fireCountdown >= 0f)
		{
			fireCountdown -= deltaTime;
		}
		if (numHitsDone >= technique.numHits && endCountdown >= 0f)
		{
			endCountdown -= deltaTime;
		}
		DoNavigation(deltaTime);
	}

	private void TickIdleTime(float deltaTime)
	{
		Vector3 center = base.Position.Center;
		float stuckDistance = Config.WorldConfig.gunnerTechniquieStuckMaxDistance;
		float sqrMagnitude = (center - lastPosition).sqrMagnitude;
		// Movement below the configured stuck distance since the last tick counts as idle. For
		// example, with a distance of 0.1, a move of 0.05 adds deltaTime while a move of 0.2
		// resets idleTime to 0.
		if (sqrMagnitude < stuckDistance * stuckDistance)
		{
			idleTime += deltaTime;
		}
		else
		{
			idleTime = 0f;
		}
		lastPosition = center;
	}

	protected override void ApplyNavigation(float deltaTime)
	{
		DoNavigation(deltaTime);
	}

	private void DoNavigation(float deltaTime)
	{
		drivingThisFrame = false;
		if (TargetEntity == null || !TargetEntity.Targetable)
		{
			FindSpecialAttackTarget(base.Entity.CenterPosition);
		}
		// Nothing drives or casts while the entity is busy.
		if (base.Busy)
		{
			return;
		}
		if (ShouldCastNow())
		{
			// Even when a cast is due, the fire countdown must have run out and hits must remain.
			// Otherwise the gunner waits without driving.
			if (!(fireCountdown > 0f) && numHitsDone < technique.numHits)
			{
				Entity.Abilities.CastCustomAbility(technique.abilityToCast, CreateCastData(Entity, TargetEntity, TargetEntity.CenterPosition, targetOffset), OnAttackDone);
			}
		}
		else
		{
			drivingThisFrame = true;
			_vehicleSubNavigation.Drive(deltaTime);
			// Travelling stays true until the inherited reached check passes after this drive.
			Travelling = !ReachedTargetPosition();
		}
	}

	private bool ShouldCastNow()
	{
		if (TargetEntity != null)
		{
			Vector3 target = TargetEntity.CenterPosition + targetOffset;
			bool inRange = Entity.Abilities.IsTargetPositionInRangeForAbility(target, technique.abilityToCast, true);
			bool acceptRetarget = Entity.Abilities.CanCastToTarget(TargetEntity, technique.abilityToCast);
			float stuckTimeout = Config.WorldConfig.gunnerTechniquieStuckTimeout;
			// Being stuck longer than the timeout forces a cast even when out of range or not
			// castable.
			if ((!inRange || !acceptRetarget) && !(idleTime > stuckTimeout))
			{
				return false;
			}
			return true;
		}
		return false;
	}

	private void OnAttackDone(AbilityState arg1, CastData arg2)
	{
		numHitsDone++;
	}

	private void FindSpecialAttackTarget(Vector3 position)
	{
		TileEntity target = FindTargetForAbility(technique.abilityToCast, 0f, true, position);
		SetTargetEntity(target);
		if (!(TargetEntity != null))
		{
			return;
		}
		// If the gap between the two bodies' edges is below the ability's minimum range, the drive
		// point moves back along the line to mid-range plus the radii. For example, with range 2
		// to 6, radii totalling 1.5 and a distance of 3, the gap is 1.5, so the point sits 5.5
		// from the target's center and reversing is set.
		Vector3 fromTarget = base.Entity.CenterPosition - TargetEntity.CenterPosition;
		float magnitude = fromTarget.magnitude;
		float radii = 0f;
		if (Entity != null && Entity.Template != null)
		{
			radii += EntityTemplateCommonUtils.GetPhysicalRadius(Entity.Template);
		}
		if (TargetEntity.Template != null)
		{
			radii += EntityTemplateCommonUtils.GetPhysicalRadius(TargetEntity.Template);
		}
		float gap = magnitude - radii;
		if (technique.abilityToCast != null && technique.abilityToCast.range != null && technique.abilityToCast.range.min > gap)
		{
			float d = (technique.abilityToCast.range.min + technique.abilityToCast.range.max) * 0.5f + radii;
			fromTarget = fromTarget / magnitude * d;
			targetPosition = TargetEntity.CenterPosition + fromTarget;
			reversing = true;
		}
		else
		{
			targetPosition = TargetEntity.CenterPosition;
		}
		_vehicleSubNavigation.SetTargetPosition(targetPosition + targetOffset);
	}

	protected override Vector3 GetProjectedViewPosInternal(float deltaTime)
	{
		// Uses the sub-navigation's projection only on frames that actually drove.
		if (drivingThisFrame)
		{
			return _vehicleSubNavigation.GetProjectedViewPosition(deltaTime);
		}
		return base.GetProjectedViewPosInternal(deltaTime);
	}

	protected override Quaternion GetProjectedViewOrientationInternal(float deltaTime)
	{
		Quaternion orientation = base.GetProjectedViewOrientationInternal(deltaTime);
		if (reversing)
		{
			// When reversing, the view is turned 180° around y so the gunner is shown backing off.
			orientation *= Quaternion.Euler(0f, 180f, 0f);
		}
		return orientation;
	}

	public override Vector3? GetTechniqueTarget()
	{
		if (TargetEntity != null)
		{
			return TargetEntity.CenterPosition + targetOffset;
		}
		return null;
	}
}

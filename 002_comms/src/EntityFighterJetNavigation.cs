/*
 * Runs an air strike technique. StartTechnique records the start point and hit count and sets up
 * an air sub-navigation. Tick finds a target and lays down circling strafe loops around it, and
 * ApplyNavigation casts the technique's ability whenever the target is in range. Each finished
 * cast lowers attacksToDo; at zero, or when the target is removed and no new one is found,
 * StartFlyingHome replaces the path with a run back to the start point. IsComplete turns true once
 * that return ends, or earlier over open ground when the technique does not return to its start.
 */
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

public class EntityFighterJetNavigation : TechniqueNavigation
{
	/// <summary>
	/// Seconds of flight that must pass before banking is applied.
	/// </summary>
	private const float TIME_BEFORE_BANK = 0.5f;

	/// <summary>
	/// Minimum seconds spent flying home before reaching the path's end can complete the technique.
	/// </summary>
	private const float TIME_FLYING_HOME = 0.1f;

	private bool doneSpecialAttack;

	/// <summary>
	/// Casts still to make. It starts at numHits and OnCastComplete decrements it.
	/// </summary>
	private int attacksToDo;

	private Vector3 techniqueTarget;

	private TechniqueAir technique;

	private VehicleSubNavigationAir airNavigation;

	/// <summary>
	/// Entity center when the technique began; the homeward path ends here.
	/// </summary>
	private Vector3 startPos;

	private float flyingHomeTime;

	private bool flyingHome;

	private float flightTime;

	private bool disableBanking;

	private Vector3 prevUp = Vector3.up;

	private bool prevLeft;

	private Vector3 prevVelocity;

	public override bool IsComplete()
	{
		return doneSpecialAttack;
	}

	public override void StartTechnique(Vector2 targetPosition, TechniqueTemplate technique)
	{
		base.StartTechnique(targetPosition, technique);
		startPos = base.Entity.CenterPosition;
		this.techniqueTarget = targetPosition;
		this.technique = technique as TechniqueAir;
		attacksToDo = this.technique.numHits;
		base.Entity.Position.SetFlyingOverride(true);
		airNavigation = new VehicleSubNavigationAir();
		airNavigation.Init(base.Entity);
		airNavigation.SetTechnique(technique);
		flightTime = 0f;
		// Banking is switched off only when the troop identity sets noBanking. Any null link in
		// this chain leaves banking enabled.
		if (Entity != null && Entity.TemplateAsTroop != null && Entity.TemplateAsTroop.troopUpgradePath != null && Entity.TemplateAsTroop.troopUpgradePath.troopIdentity != null)
		{
			disableBanking = Entity.TemplateAsTroop.troopUpgradePath.troopIdentity.noBanking;
		}
	}

	public override Vector3? GetTechniqueTarget()
	{
		return base.GetTechniqueTarget() ?? techniqueTarget;
	}

	public override void EndTechnique()
	{
		base.Entity.Position.SetFlyingOverride(false);
	}

	public override void Tick(float deltaTime)
	{
		if (flyingHome)
		{
			flyingHomeTime += deltaTime;
		}
		flightTime += deltaTime;
		if (attacksToDo > 0 && TargetEntity == null)
		{
			FindSpecialAttackTarget();
			InitStrafeRun();
			if (TargetEntity != null)
			{
				Vector3 centerPosition = TargetEntity.CenterPosition;
				if (technique != null && technique is TechniqueAir)
				{
					// The travel target keeps the target's x and y but uses the technique's flight
					// height.
					centerPosition.z = technique.flightHeight;
				}
				SetTravelTarget(centerPosition);
			}
		}
		// A removed target triggers re-evaluation. If that fails, the remaining attacks are
		// dropped and the jet heads home, and flyingHome prevents this from repeating.
		if (TargetEntity != null && TargetEntity.IsRemoved && !flyingHome && !ReevaluateTargets())
		{
			attacksToDo = 0;
			StartFlyingHome();
		}
		ApplyNavigation(deltaTime);
		if (flyingHome && technique != null && !technique.returnToStartPos)
		{
			TilePosition tile = Entity.Position.Tile;
			TileContainer tileContainer = Entity.World.Tiles.Get(tile.x, tile.y);
			// When the technique does not return to its start, it finishes on the first tile with
			// neither a building nor a wall.
			if (tileContainer != null && tileContainer.GetContainedBuilding() == null && tileContainer.GetWallSegment() == null)
			{
				doneSpecialAttack = true;
			}
		}
	}

	private void InitStrafeRun()
	{
		if (!(TargetEntity != null))
		{
			return;
		}
		Vector3 toTarget = TargetEntity.CenterPosition - CenterPosition;
		// side is perpendicular to the line to the target, in the ground plane.
		Vector3 side = Vector3.Cross(toTarget, new Vector3(0f, 0f, 1f)).normalized;
		Vector3 direction = toTarget.normalized;
		float radius = 10f;
		if (technique != null && technique is TechniqueAir)
		{
			radius = technique.flightPathRadius;
		}
		List<Vector3> path = new List<Vector3>();
		path.Add(Entity.CenterPosition);
		float sqrMagnitude = (TargetEntity.CenterPosition + side - (Entity.CenterPosition + Entity.Position.Facing * 2f)).sqrMagnitude;
		float sqrMagnitude2 = (TargetEntity.CenterPosition + side - (Entity.CenterPosition + Entity.Position.Facing * 2f)).sqrMagnitude;
		if (sqrMagnitude2 < sqrMagnitude)
		{
			side *= -1f;
		}
		// Makes two laps of a circle of the given radius around the target, stepping about 10°
		// (0.174533 rad) from 2π toward 0, which gives roughly 36 points per lap. The radius is 10
		// when no technique is set.
		for (int i = 0; i < 2; i++)
		{
			for (float angle = 6.28319f; angle > 0f; angle -= 0.174533f)
			{
				path.Add(TargetEntity.CenterPosition + side * radius * Mathf.Cos(angle) - direction * radius * Mathf.Sin(angle));
			}
		}
		// The current path is cut before the loop is appended so that the new run starts from
		// where the jet is.
		airNavigation.CutPathAtCurrent();
		for (int j = 0; j < path.Count; j++)
		{
			airNavigation.AppendTargetPosition(path[j]);
		}
	}

	protected override void ApplyNavigation(float deltaTime)
	{
		if (!doneSpecialAttack)
		{
			airNavigation.Drive(deltaTime);
			// Casts only when attacks remain, the entity is not busy, and the ability is in range
			// and castable on the target. OnCastComplete counts the hit.
			if (attacksToDo > 0 && !base.Busy && TargetEntity != null && technique != null && technique.abilityToCast != null && Entity.Abilities.IsTargetInRangeForAbility(TargetEntity, technique.abilityToCast, false, -1f) && Entity.Abilities.CanCastToTarget(TargetEntity, technique.abilityToCast))
			{
				Entity.Abilities.CastCustomAbility(technique.abilityToCast, CreateCastData(Entity, TargetEntity, TargetEntity.CenterPosition), OnCastComplete);
			}
		}
		// The next step is chosen only once the air path's end is reached: another strafe loop,
		// completion, or the start of the flight home.
		if (!airNavigation.TargetReached())
		{
			return;
		}
		if (attacksToDo > 0)
		{
			InitStrafeRun();
		}
		else if (flyingHome && flyingHomeTime >= TIME_FLYING_HOME)
		{
			doneSpecialAttack = true;
		}
		else if (!flyingHome)
		{
			StartFlyingHome();
		}
	}

	private void StartFlyingHome()
	{
		flyingHome = true;
		airNavigation.CutPathAtCurrent();
		// The first point lies one flightPathRadius straight ahead, so the jet leaves the area
		// before turning.
		Vector3 aheadPoint = Entity.CenterPosition + Entity.Position.Facing * technique.flightPathRadius;
		airNavigation.AppendTargetPosition(aheadPoint);
		if (technique == null || !technique.noFinalTurn)
		{
			Vector3 toStart = startPos - CenterPosition;
			Vector3 side = Vector3.Cross(toStart, new Vector3(0f, 0f, 1f)).normalized;
			Vector3 direction = toStart.normalized;
			// side is flipped when the point one side-step from the jet lies more than one radius
			// from the point ahead.
			if ((CenterPosition + side - aheadPoint).sqrMagnitude > technique.flightPathRadius * technique.flightPathRadius)
			{
				side *= -1f;
			}
			float radius = technique.flightPathRadius;
			Vector3 turnCenter = startPos + side * radius + direction * radius;
			// Builds a half circle from π toward 0 in steps of 0.0872 rad (about 5°), giving 37
			// points. The arc's center is one radius sideways and one radius toward home from
			// startPos.
			for (float angle = 3.14159f; angle > 0f; angle -= 0.0872f)
			{
				airNavigation.AppendTargetPosition(turnCenter - side * radius * Mathf.Cos(angle) + direction * radius * Mathf.Sin(angle));
			}
		}
		airNavigation.AppendTargetPosition(startPos);
	}

	private void OnCastComplete(AbilityState arg1, CastData arg2)
	{
		attacksToDo--;
		if (attacksToDo <= 0)
		{
			StartFlyingHome();
		}
	}

	private void FindSpecialAttackTarget()
	{
		if (technique != null && technique.abilityToCast != null)
		{
			// Searches around the original technique target using 0.8 of the ability's maximum
			// range, so a maximum of 10 gives 8.
			SetTargetEntity(FindTargetForAbility(technique.abilityToCast, technique.abilityToCast.range.max * 0.8f, true, techniqueTarget));
		}
		if (TargetEntity != null)
		{
			targetPosition = TargetEntity.CenterPosition;
		}
	}

	protected override Vector3 GetProjectedViewPosInternal(float deltaTime)
	{
		Vector3 result = airNavigation.GetProjectedViewPosition(deltaTime);
		result.y = Entity.CenterPosition.z;
		return result;
	}

	public override bool ReachedTargetPosition()
	{
		Vector3 targetAtHeight = targetPosition;
		targetAtHeight.z = Position.CenterPosition.z;
		return Position.IsInRange(targetAtHeight, 0.75f);
	}

	protected override Quaternion GetProjectedViewOrientationInternal(float deltaTime)
	{
		if (!disableBanking && Entity.Position.LastFacing != Vector3.zero && flightTime >= TIME_BEFORE_BANK)
		{
			Vector3 forward = base.GetProjectedViewOrientationInternal(deltaTime) * Vector3.forward;
			Vector3 right = base.GetProjectedViewOrientationInternal(deltaTime) * Vector3.right;
			Vector2 lhs = new Vector2(Entity.Position.LastFacing.x, Entity.Position.LastFacing.y);
			Vector2 rhs = new Vector2(Entity.Position.Facing.x, Entity.Position.Facing.y);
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

	private bool ReevaluateTargets()
	{
		AbilityState activeState = Abilities.GetActiveState();
		// Prefers the ability that is currently active and falls back to the best ability to use
		// right now.
		AbilityTemplate ability = ((activeState != null) ? activeState.Ability : Abilities.GetBestAbilityToUseRightNow());
		return Abilities.ReevaluateTarget(ability);
	}
}

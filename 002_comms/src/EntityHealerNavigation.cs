/*
 * Runs a healer technique that casts the technique's ability on up to maxNumCasts targets, one
 * after another. Each finished cast records its target in targetsCast, increments castsDone, and
 * searches again, passing that list to the search. Casting waits for the start delay, and
 * IsComplete waits for the end delay after the last cast.
 */
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

public class EntityHealerNavigation : TechniqueNavigation
{
	private int castsDone;

	private TechniqueHealer technique;

	private List<TileEntity> targetsCast;

	private float startCountdown;

	private float endCountdown;

	public override bool IsComplete()
	{
		if (castsDone >= technique.maxNumCasts)
		{
			return endCountdown <= 0f;
		}
		return false;
	}

	public override void StartTechnique(Vector2 targetPos, TechniqueTemplate tech)
	{
		base.StartTechnique(targetPosition, tech);
		targetsCast = new List<TileEntity>();
		technique = tech as TechniqueHealer;
		FindSpecialAttackTarget(targetPos);
		startCountdown = technique.delayBeforeSpawning;
		endCountdown = technique.delayAfterSpawning;
	}

	public override void EndTechnique()
	{
	}

	public override void Tick(float deltaTime)
	{
		if (startCountdown >= 0f)
		{
			startCountdown -= deltaTime;
		}
		if (castsDone >= technique.maxNumCasts && endCountdown >= 0f)
		{
			endCountdown -= deltaTime;
		}
		ApplyNavigation(deltaTime);
	}

	protected override void ApplyNavigation(float deltaTime)
	{
		if (!base.Busy)
		{
			if (TargetEntity == null || !TargetEntity.Targetable)
			{
				FindSpecialAttackTarget(base.Entity.CenterPosition);
				// Finding no target still counts as a cast, so the technique can reach maxNumCasts
				// and finish. For example, with maxNumCasts 3 and one target healed, two empty
				// searches bring castsDone to 3.
				if (TargetEntity == null)
				{
					castsDone++;
				}
			}
			if (TargetEntity != null && Entity.Abilities.IsTargetInRangeForAbility(TargetEntity, technique.abilityToCast, true, -1f) && Entity.Abilities.CanCastToTarget(TargetEntity, technique.abilityToCast) && startCountdown <= 0f)
			{
				Entity.Abilities.CastCustomAbility(technique.abilityToCast, new CastData(Entity, TargetEntity, TargetEntity.CenterPosition), OnCastFinished);
			}
		}
	}

	private void OnCastFinished(AbilityState ability, CastData cast)
	{
		targetsCast.Add(cast.Target);
		castsDone++;
		SetTargetEntity(null);
		FindSpecialAttackTarget(base.Entity.CenterPosition);
	}

	private void FindSpecialAttackTarget(Vector3 position)
	{
		SetTargetEntity(FindTargetForAbility(technique.abilityToCast, 0f, true, position, targetsCast));
		if (TargetEntity != null)
		{
			targetPosition = TargetEntity.CenterPosition;
		}
	}
}

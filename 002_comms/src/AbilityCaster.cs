/*
 * Resolves and applies an ability cast. Cast first fills the modifier and death animation
 * parameter into the CastData. It then applies damage, timed effects and child abilities, either
 * to the given target or to each eligible entity around TargetPosition when the ability has an
 * area range. Next it spawns buildings, troops, combiners and projectiles, and finally notifies
 * the producer's abilities component. The CastData is shared and mutated across these steps, and
 * area casts give each target a clone. Child abilities re-enter Cast with the CastData in use at
 * that moment, so nested abilities inherit its modifier and target.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// Trusted to perform any ability selection and casting for Producer, Target, etc
/// </summary>
public class AbilityCaster : TileWorldComponent
{

	/// <summary>
	/// Read to fetch a list of entities that are eligible for the ability
	/// </summary>
	public List<TileEntity> FindEligibleTargets(AbilityTemplate ability, CastData castData)
	{
		List<TileEntity> targets = new List<TileEntity>();
		
		TileEntity caster = castData.Producer;
        
		FloatRange range = ability.areaRange;
		// The larger bound is used, so a reversed range still works: min 3 and max 1 gives 3. A
		// null range gives 0, which selects single-target mode.
		float areaRangeMax = range == null ? 0 : Mathf.Max(range.min, range.max);
		
		// Single-target mode returns the given target, or an empty list when there is none,
		// without running CanCastToTarget on it.
		if (areaRangeMax == 0)
		{
			if (castData.Target != null)
			{
				targets.Add(castData.Target);
			}
		}
		else
		{
			Dictionary<TileEntity, float> distanceByEntity = null;
			// The float maxTargets is truncated, so 2.9 caps at 2. Zero or a negative value means
			// no cap, and the distance map is then never allocated.
			int cappedNumTargets = (int)ability.maxTargets;
			if (cappedNumTargets > 0)
			{
				distanceByEntity = new Dictionary<TileEntity, float>();
			}
			
			// The scan covers -areaRangeMax to +areaRangeMax around TargetPosition and keeps only
			// entities the producer's abilities accept for this ability. The callback returns true
			// for every entity.
			Tiles.ForEachEntityInRange(castData.TargetPosition, -areaRangeMax, areaRangeMax, delegate(TileEntity target, float distance)
			{
				if (caster.Abilities.CanCastToTarget(target, ability))
				{
					targets.Add(target);
					if (distanceByEntity != null)
					{
						// The indexer assignment lets an entity reported twice overwrite its
						// distance instead of throwing.
						distanceByEntity[target] = distance;
					}
				}
				return true;
			});
			
			// Trimming happens only when there are more eligible entities than the cap. It keeps
			// the nearest ones. Example: with cap 2 and distances A 1.5 (Id 7), B 0.5, C 1.5 (Id
			// 3), the order is B, C, A, and A is removed.
			if (cappedNumTargets > 0 && targets.Count > cappedNumTargets)
			{
				targets.Sort(delegate(TileEntity a, TileEntity b)
				{
					// Equal distances fall back to Id order, so the survivors do not depend on the
					// order in which the scan reported entities.
					int sign = Math.Sign(distanceByEntity[a] - distanceByEntity[b]);
					if (sign == 0)
					{
						return a.Id - b.Id;
					}
					else
					{
						return sign;
					}
				});
				targets.RemoveRange(cappedNumTargets, targets.Count - cappedNumTargets);
			}
		}
		
		return targets;
	}
	
	/// <summary>
	/// Cast a chain of effects onto (optionally) a target
	/// </summary>
	public void Cast(AbilityTemplate ability, CastData castData, bool projectileWithinProximity = false)
	{
        // This step runs first so every later step, and every clone made later, sees the resolved
        // modifier and death animation parameter.
        CastDataParameters(ability, castData);
        
		CastAbilities(ability, castData, projectileWithinProximity);
		
		SpawnTroops(ability, castData);
		
		SpawnCombinerIfAny(ability, castData);
		
		SpawnProjectile(ability, castData);
		
		// The producer is notified only after all effects and spawns from this cast are done.
		castData.Producer.Abilities.OnCastedAbility(ability, castData);
	}
	
	static TileEntity CastDataParameters(AbilityTemplate ability, CastData castData)
	{
		TileEntity producer = castData.Producer;

		// The ability's value always replaces whatever the caller put in the CastData.
		castData.deathAnimationParameter = ability.targetDeathAnimationParameter;

		// HACK: support legacy
		if (String.IsNullOrEmpty(castData.deathAnimationParameter) && (int)AppUtils.GetSprintName(Config.Shared.version) < 20)
		{
			// When the parameter is empty and the configured version's sprint number is below the
			// threshold, the value is taken from the baked shared config's ability with the same
			// id, if that ability exists.
			AbilityTemplate bakedAbility = Config.SharedBaked.GetAbilityById(ability.id);
			if (bakedAbility != null)
			{
				castData.deathAnimationParameter = bakedAbility.targetDeathAnimationParameter;
			}
		}

		// A modifier supplied by the caller wins. The producer's CastingModifier is only a
		// fallback.
		if (castData.Modifier == null)
		{
			castData.Modifier = producer.CastingModifier;
		}
		
		return producer;
	}
	
	void CastAbilities(AbilityTemplate ability, CastData castData, bool projectileWithinProximity)
	{
		FloatRange range = ability.areaRange;
		float areaRangeMax = range == null ? 0 : Mathf.Max(range.min, range.max);
		// In single-target mode the eligibility check happens here, because FindEligibleTargets
		// skips it in this mode.
		if (areaRangeMax == 0)
		{
			//do not overwrite the existing target
			if (castData.Producer.Abilities.CanCastToTarget(castData.Target, ability))
			{
				CastSingleTargetAbilities(ability, castData);
			}
		}
		else
		{
			// One clone is reused for all targets, with Target reassigned on each pass. The
			// caller's CastData keeps its original target, and child abilities cast from this loop
			// receive the clone.
			var eligibleTargetCastData = castData.Clone();
			List<TileEntity> targets = FindEligibleTargets(ability, castData);
			for (int i = 0, iMax = targets.Count; i < iMax; i++)
			{
				TileEntity target = targets[i];

				//Projectiles can only hit entities within proximity if they are ground attackers.
				if (projectileWithinProximity && !target.CanAvoidKnockback())
				{
					// With the proximity flag set, targets whose CanAvoidKnockback returns false
					// are skipped.
					continue;
				}

				eligibleTargetCastData.Target = target;
				CastSingleTargetAbilities(ability, eligibleTargetCastData);
			}
		}

	}

	/// <summary>
	/// The building spawn runs first, then each troop. Every spawn calls GenerateSpawnPosition on
	/// its own, so random offsets differ per troop.
	/// </summary>
	void SpawnTroops(AbilityTemplate ability, CastData castData)
	{
		TileEntity producer = castData.Producer;
		//Spawn troops
		if (ability.spawnBuilding != null)
		{
			//generate position

			Vector3 pos = GenerateSpawnPosition(castData, ability, World);

			BuildingTemplate buildingToSpawn = ability.spawnBuilding;
			if( castData.Modifier != null && castData.Modifier.overrideSpawnBuilding != null )
			{
				// When a Modifier sets overrideSpawnBuilding it replaces the spawned building.
				buildingToSpawn = castData.Modifier.overrideSpawnBuilding;
			}

			//spawn
			TileEntity spawn = World.Factory.Add(buildingToSpawn, producer.AssumedOwner, 0, pos.x, pos.y, 0);
			// The building receives a clone with a null target. OnSpawnedEnity therefore gives it
			// no navigation target but still applies the modifier's passive effects.
			CastData buildingCastData = castData.Clone();
			buildingCastData.Target = null;
			OnSpawnedEnity(ability, buildingCastData, producer, spawn);
			producer.SpawnedEntity(spawn);
		}
		
		var spawnTroops = ability.spawnTroops;
		// The modifier's override is consulted only when the ability has troops of its own. An
		// ability with an empty list ignores overrideSpawnTroops.
		if (spawnTroops.Length > 0)
		{
			if( castData.Modifier != null && castData.Modifier.overrideSpawnTroops.Length > 0 )
			{
				spawnTroops = castData.Modifier.overrideSpawnTroops;
				TileLogger.Log(castData.Producer, delegate
				{
					return "Replaced spawn troops due to modifier";
				});
			}
		}

		// The troops are copied into a new list so that adding the special troop leaves the
		// template's array unchanged.
		List<TroopTemplate> spawnTroopsWithSpecial = new List<TroopTemplate>();
		spawnTroopsWithSpecial.AddRange(spawnTroops);

		var hookForSpecial = false;
		if (ability.spawnSpecial)
		{
			var caster = producer.FindComponent<TroopAssignableBuilding>();
			if (caster != null)
			{
				var troop = caster.GetAssignedTroop();
				if (troop != null)
				{
                    if(WorldView.Current != null && WorldView.Current.EntityModelFactory != null)
                    {
                        WorldView.Current.EntityModelFactory.RegisterTroop(troop);
                    }
					spawnTroopsWithSpecial.Add(troop);
					// This flag covers the whole loop below. Once a special troop exists, every
					// troop spawned in this call triggers the defensive spawned event.
					hookForSpecial = true;
				}
			}
		}

		foreach (TroopTemplate spawnTroop in spawnTroopsWithSpecial)
		{
			if (spawnTroop != null)
			{
				TroopTemplate spawnTroopForTarget;
				TileLogger.Log(castData.Producer, delegate
				{
					return "Spawn troop " + spawnTroop.id + " towards " + castData.Target + " @ " + castData.TargetPosition;
				});

				Vector3 pos = GenerateSpawnPosition(castData, ability, World);

				// Try to replace equivalent troops
				spawnTroopForTarget = spawnTroop;
				if (producer != null && producer.Owner != null && producer.Owner.Faction != null)
				{
					// The troop is swapped for the owner faction's equivalent. If there is none,
					// the original template is kept.
					spawnTroopForTarget = EntityConfigUtils.GetEquivalentTroopForFaction(spawnTroop, producer.Owner.Faction);
					if (spawnTroopForTarget == null)
					{
						spawnTroopForTarget = spawnTroop;
					}
				}
				
				TileEntity spawn = World.Factory.Add(spawnTroopForTarget, producer.AssumedOwner, 0, pos.x, pos.y, 0);
				OnSpawnedEnity(ability, castData, producer, spawn);
				spawn.TickRate = producer.TickRate;
				if (hookForSpecial)
				{
					World.Triggers.TriggerDefensiveSpawnedEvent(spawn);
				}

				//eject
				if (Array.Exists(spawnTroop.GetTags(), tag => tag == "ejected")
					&& castData.Producer != null && castData.Target != null)
				{
					// An ejected troop is placed along the producer-to-target line at
					// Minion_Distance, clamped to the actual gap. With a gap of 3 and
					// Minion_Distance 5, it lands on the target's center at z 0. The EntityMinion
					// keeps the generated spawn position as its Origin. The tag test reads
					// spawnTroop, not the faction replacement.
					Vector3 dir = castData.Target.CenterPosition - castData.Producer.CenterPosition;
					float dist = GameFeatures.Instance.Minion_Distance;
					if (dir.magnitude < dist)
					{
						dist = dir.magnitude;
					}
					
					Vector3 target = castData.Producer.CenterPosition + dir.normalized * dist;
					target.z = 0;
					spawn.Position.SetCenterPosition(target);
					spawn.AddComponent(new EntityMinion {
						Origin = pos,
						TravelSpeed = GameFeatures.Instance.Minion_Speed,
						ActivationTime = GameFeatures.Instance.Minion_Time,
					}, null);
				}

				producer.SpawnedEntity(spawn);
			}
		}
	}

	void SpawnCombinerIfAny(AbilityTemplate ability, CastData castData)
	{
		//Spawn combiner
		if (ability.spawnCombiner != null)
		{
			//generate position
			Vector3 pos = GenerateSpawnPosition(castData, ability, World);
			
			TileEntity producer = castData.Producer;
			// When both factions are known and they differ, the rival level template of the
			// combiner is spawned instead.
			CombinerLevelTemplate templateToSpawn = ability.spawnCombiner;
			FactionConfig combinerFaction = templateToSpawn.combiner.faction;
			FactionConfig producerFaction = producer.AssumedOwner.Faction;
			if (combinerFaction != null && producerFaction != null && combinerFaction != producerFaction)
			{
				templateToSpawn = CombinerUtils.GetRivalLevelTemplate(templateToSpawn);
			}
			TileEntity spawn = World.Factory.Add(templateToSpawn, producer.AssumedOwner, 0, pos.x, pos.y, 0);
			
			// The entrance is started only when the spawned combiner has that component.
			EntityEntranceCombiner entrance = spawn.FindComponent<EntityEntranceCombiner>();
			if (entrance != null)
			{
				entrance.StartEntrance();
			}
			OnSpawnedEnity(ability, castData, producer, spawn);
			
			
			
			producer.SpawnedEntity(spawn);
		}
	}
	
	/// <summary>
	/// Wires a fresh spawn into the cast. It sets a navigation target when the cast target meets
	/// the ability's owner requirements, adds the modifier's troop passive effects through the cast
	/// data, self-casts the ability's spawned troop effects, and sets a technique level from the
	/// caster owner's profile. A null spawn only logs a warning.
	/// </summary>
	void OnSpawnedEnity(AbilityTemplate ability, CastData castData, TileEntity caster, TileEntity spawn)
	{
        if (spawn == null)
        {
            Logger.WarnCh("tileworld", "OnSpawnedEnity - Spawned Entity is NULL");
            return;
        }

		if (castData != null)
		{
			bool hasTarget = castData.Target != null;
			bool trySetTarget = caster != null && caster.Abilities != null && ability != null && spawn.Navigation != null;
			if (hasTarget)
			{
				if (trySetTarget)
				{
					if (caster.Abilities.MatchesTargetOwnerRequirements(castData.Target, ability.targets) )
					{
						spawn.Navigation.SetTargetEntity(castData.Target, false, false);
					}
				}
				else
				{
					Logger.WarnCh("tileworld", 
                                  "Entity " + spawn + 
                                  " wants to set a target but is missing info caster " + (caster == null ? "NULL" : caster.ToString()) + 
                                  " ability " + (ability==null ? "NULL" : ability.id) + 
                                  " navigation " + (spawn.Navigation == null ? "NULL" : spawn.Navigation.ToString()));
				}
			}

			// Add additional passive effects we have from the modifier
			if (castData.Modifier != null && castData.Modifier.troopSpawnPassiveEffects.Length > 0)
			{
				foreach (EffectTemplate cur in castData.Modifier.troopSpawnPassiveEffects)
				{
					EffectsCaster.Add(castData, cur);
				}
			}
		}

		if (ability != null && ability.spawnedTroopEffects != null)
		{
			foreach (var curSpawnedTroopEffect in ability.spawnedTroopEffects)
			{
				spawn.EffectsCaster.SelfCast(spawn, curSpawnedTroopEffect);
			}
		}

		// Set the level of technique if needed
		{
			// The technique level is looked up by the spawned troop's id in the caster owner's
			// troop records. When no record exists, the technique keeps its current level.
			var technique = spawn.Technique;
			if (technique != null)
			{
				var troopTemplate = spawn.TemplateAsTroop;
				if (troopTemplate != null
					&& caster != null && caster.Owner != null && caster.Owner.PlayerInfo != null && caster.Owner.PlayerInfo.Profile != null)
				{
					var techniqueLevel = caster.Owner.PlayerInfo.Profile.Troops.GetTroopLevelByTroopId(troopTemplate.id);
                    if (techniqueLevel != null)
					{
						technique.SetTechniqueLevel(techniqueLevel.techniqueLevel);
					}
					else
					{
						Logger.WarnCh("tileworld", "Entity " + spawn + " has a technique, owner profile has no troop level entry for it, so no level set");
					}
				}
				else
				{
					Logger.WarnCh("tileworld", "Entity " + spawn + " has a technique, but we have no technique level for it");
				}
			}
		}
	}
	
	/// <summary>
	/// Each projectile gets its own spawn position. The factory places it by x and y only, and the
	/// height is added to pos afterwards.
	/// </summary>
	void SpawnProjectile(AbilityTemplate ability, CastData castData)
	{
		TileEntity producer = castData.Producer;
		//Spawn projectiles
		foreach (ProjectileTemplate spawnProjectile in ability.spawnProjectiles)
		{
			TileLogger.Log(castData.Producer, delegate
			{
				return "Produce projectile " + spawnProjectile.id + " towards " + castData.Target + " @ " + castData.TargetPosition;
			});
			
			//generate position
			Vector3 pos = GenerateSpawnPosition(castData, ability, World);
			
			//spawn
			TileEntity spawn = World.Factory.Add(spawnProjectile, producer.AssumedOwner, 0, pos.x, pos.y, 0);
			// This height reaches the projectile only through PrepProjectile's spawn position.
			pos.z = ability.projectileHeight + castData.Producer.Position.FlightHeight;
			
			PrepProjectile(ability, spawn, castData, pos);

			spawn.TickRate = producer.TickRate;
			producer.SpawnedEntity(spawn);
		}

		// Distract
		if (ArrayUtils.Contains(ability.tags, AbilityTag.EngageDistract))
		{
			// Distraction turns the target toward the producer unless the target is tagged
			// notDistractable or is in the middle of a technique. It runs even when the ability
			// spawns no projectiles.
			if (castData.Target != null && castData.Producer != null)
			{
				if (!Array.Exists(castData.Target.Template.GetTags(), (string t) => { return t == "notDistractable"; }))
				{
					if (castData.Target.Technique == null || !castData.Target.Technique.TechniqueIsInProgress())
						castData.Target.Navigation?.SetTargetEntity(castData.Producer, false, false);
				}
			}
		}
	}

	/// <summary>
	/// Links a projectile to its producer and cast. The producer's ShotsFired is incremented first,
	/// so the third shot gets ShotCount 3. The cast modifier is copied onto the projectile so later
	/// hits from it use the same modifier.
	/// </summary>
	public void PrepProjectile(AbilityTemplate ability, TileEntity projectile, CastData castData, Vector3 spawnPosition){
		projectile.ParentEntity = castData.Producer;
		projectile.ParentEntity.ShotsFired++;
		var spawnedProjectile = projectile.Navigation as EntityProjectile;
		if (spawnedProjectile != null)
		{
			spawnedProjectile.ShotCount = projectile.ParentEntity.ShotsFired;
			spawnedProjectile.SetSpawnPosition(spawnPosition);
			spawnedProjectile.SetTargetOffset(castData.TargetOffset);
			if (ability != null)
			{
				spawnedProjectile.VfxNode = ability.vfxNode;
			}
		}

		// Pass on which target this projectiles applies to (especially usefull for navigation specific behaviours).
		projectile.Navigation.SetTargetEntity(castData.Target, false, false);

		projectile.CastingModifier = castData.Modifier;
	}
	
	/// <summary>
	/// One roll decides the whole ability. With chance 0.8 and resistance 0.3, it succeeds with
	/// probability 0.5. On success, damage is applied, then each effect is rolled separately
	/// against its stackKey resistance, then child abilities are cast.
	/// </summary>
	void CastSingleTargetAbilities(AbilityTemplate ability, CastData castData)
	{
		float chance = ability.chance;
		
		float resistance = castData.Target.Effects.GetResistance(ability.resistibleType);
		
		//dices
		bool success = World.Random.Chance(chance - resistance);
		
		TileLogger.Log(castData.Producer, delegate
		{
			return "Cast ability " + ability.id + "(" + ability.resistibleType + ") to " + castData.Target + ", chance = " + (chance * 100).ToString("0.00") + "%, resistance = " + (resistance * 100).ToString("0.00") + "% success= " + success;
		});
		
		if (success)
		{
			//damage
			if (HasDamage(ability.damage))
			{
				DoDamage(castData, ability.damage, ability.shakeMultiplier);
			}
			
			//timed effects
			if (ability.effects.Length > 0)
			{
				foreach (EffectTemplate eff in ability.effects)
				{
					if (eff != null)
					{
						float effres = castData.Target.Effects.GetEffectResistance(eff.stackKey);
						// A successful roll at the effect resistance means the effect is resisted.
						// So resistance 0.25 blocks the effect about one time in four.
						if (!World.Random.Chance(effres))
							EffectsCaster.Add(castData, eff);
						else
						{
							TileLogger.Log(castData.Target, delegate
							{
								return "Resisted effect stackKey: " + eff.stackKey + " due to effect resistance: " + effres;
							});
						}
					}
				}
			}
			
			//child abilities
			if (ability.childAbilities.Length > 0)
			{
				foreach (AbilityTemplate childAbility in ability.childAbilities)
				{
					if (childAbility != null)
					{
						// Children go through the full Cast, so a child with an area range
						// searches again around this CastData's TargetPosition.
						Cast(childAbility, castData);
					}
				}
			}
		}
	}

	// Static utility functions that should moved at some point to more sensible places

	public static Vector3 GenerateSpawnPosition(CastData castData, AbilityTemplate ability, TileWorld world, bool deterministic = true)
	{
		// The base point is the cast's TargetPosition when tagged SpawnAroundTarget, otherwise the
		// producer's center. Its z is kept unchanged. When the producer has a target entity and
		// the ability lacks DontTowardTarget, the point moves toward that target. Otherwise it
		// gets a random offset within a square of half-side spawnDistance.
		TileEntity producer = castData.Producer;
		var dist = ability.spawnDistance;
		Vector3 pos = ArrayUtils.Contains(ability.tags, AbilityTag.SpawnAroundTarget) ? castData.TargetPosition : producer.CenterPosition;

		if (producer.TargetEntity != null && !ArrayUtils.Contains(ability.tags, AbilityTag.DontTowardTarget))
		{
			// The offset is clamped to spawnDistance. A target 10 units away along +x with
			// spawnDistance 2 gives an offset of +2 in x.
			Vector3 toTarget = Vector3.ClampMagnitude(producer.TargetEntity.CenterPosition - producer.CenterPosition, dist);
			pos.x = pos.x + toTarget.x;
			pos.y = pos.y + toTarget.y;
			var lateralDist = ability.spawnLateralDistance;
			if (lateralDist != 0)
			{
				// Crossing with +z gives the perpendicular in the ground plane. For a target along
				// +x, this is -y, so a lateral distance of 1 moves the point one unit toward -y.
				Vector3 lateralTarget = Vector3.Cross(producer.TargetEntity.CenterPosition - producer.CenterPosition, new Vector3(0f,0f,1f)).normalized;
				pos += lateralTarget * lateralDist;
			}
		}
		else if (!deterministic)
		{
			// Non-deterministic calls use the unsynced generator, so they do not advance
			// World.Random's sequence.
			pos.x = pos.x + world.UnSyncedRandom.Range(-dist, dist);
			pos.y = pos.y + world.UnSyncedRandom.Range(-dist, dist);
		}
		else
		{
			pos.x = pos.x + world.Random.Range(-dist, dist);
			pos.y = pos.y + world.Random.Range(-dist, dist);
		}
		return pos;
	}
	
	public static bool HasDamage(DamageInfo dmg)
	{
		// A damage info counts only when it is present and at least one bound is nonzero. Min 0
		// with max 5 still counts.
		return dmg != null && !(dmg.min == 0 && dmg.max == 0);
	}
	
	public void DoDamage(CastData castData, DamageInfo dmg, float shake, bool combatTextAllowed = true)
	{
		if (!HasDamage(dmg) || castData.Target == null)
		{
			return;
		}
		
		// The value is rolled between min and max only when max exceeds min. A percentage value
		// scales by the target's MaxHealth unless that is 0. Example: 0.1 with MaxHealth 500 gives
		// 50, and a modifier damageMultiplier of 1.5 in the overload then makes it 75.
		float damage = dmg.min;
		if (dmg.max > dmg.min)
		{
			damage = World.Random.Range(damage, dmg.max);
		}
		if (dmg.percentage)
		{
			float maxh = castData.Target.Status.MaxHealth;
			if (maxh != 0)
				damage *= maxh;
		}
		
		DoDamage(castData, damage, dmg.type, shake, combatTextAllowed);
	}
	
	public void DoDamage(CastData castData, float dmgAmount, string dmgType, float shake, bool combatTextAllowed = true)
	{
		if (castData.Target == null)
		{
			return; //it could have been destroyed meanwhile
		}
		
		if( castData.Modifier != null )
		{
			// The modifier multiplier is applied here, so the template overload and direct calls
			// both receive it.
			dmgAmount *= castData.Modifier.damageMultiplier;
		}

		TileLogger.Log(castData.Producer, delegate
		{
			return string.Format("Does {0} damage to {1} {2}", dmgAmount.ToString(), castData.Target, (castData.Target.Status.Dead ?  "(already dead)" : string.Empty));
		});
		
		//register damage
		//no need to use projectile, damage is instant
		AttackData attack = new AttackData(castData.Producer, castData.Target, dmgAmount, dmgType, shake)
		{
			Reflected = castData.Reflected,
			FromCombiner = castData.IsCombiner,
			CombatTextAllowed = combatTextAllowed,
			TargetDeathAnimationParameter = castData.deathAnimationParameter
		};
		// The hit position must be set before the attack is handed to the attacker's status.
		attack.GeneratePosition();
		attack.ProduceAttack();
		
		
	}
}

/*
 * Casts a battle boost's ability through the producer's abilities component. It lists the boost's
 * targets via the world's AbilityCaster, with duplicates dropped.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

public class BattleBoostHelper
{
	public static void Cast(CastData castData, BattleBoost boost)
	{
		// Probably this is not correct world
		castData.Producer.Abilities.CastCustomAbility(boost.ability, castData);
	}
	
	public static List<TileEntity> FindEligibleTargets(CastData castData, BattleBoost boost)
	{
		List<TileEntity> targets = new List<TileEntity>();

		// Probably this is not correct world
		List<TileEntity> tmp = castData.World.AbilitiesCaster.FindEligibleTargets(boost.ability, castData);
		// Only the first occurrence is kept, so the nearest-first order from a capped search
		// survives.
		foreach (TileEntity entity in tmp)
		{
			if (!targets.Contains(entity))
			{
				targets.Add(entity);
			}
		}


		return targets;
	}
}

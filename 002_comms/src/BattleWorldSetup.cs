/*
 * Configures a battle world. The constructor selects the battle entity factory and session,
 * enables boosts and mana target overlays, and repairs the user's active shuttle by swapping out
 * troops no longer available for battle before refilling it. SetUpTroops or SetPrototype then
 * decide the shuttle and combiner, and PopulateRewardsForBattleZone copies zone rewards into the
 * winning rewards. When the world is built, AttachWorldComponents adds a WorldAttackerState,
 * seeded from PreviousProgress if set, then a BattleDirector and the input recording and providing
 * components.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class BattleWorldSetup : WorldSetup 
{
	/// <summary>
	/// Saved progress of an interrupted battle; when it is non-null, AttachWorldComponents seeds
	/// the WorldAttackerState from it.
	/// </summary>
	public BattleReplayTO PreviousProgress;
	public bool IsRestoredBattle = false;
	public bool BattleIntro = true;

	public BattleWorldSetup(VillageLayout layout, List<WorldPlayerInfo> players=null) : base(layout,players) 
	{
		Factory = typeof(BattleEntityFactory);
		WorldSession = typeof(BattleWorldSession);
		CanUseBoosts = true;
		ShowManaTargetOverlays = true;
		GetTroopsFromUser = true;
		UserProfile profile = Session.Instance.Profile;
		TroopsAvailable = profile.Troops.GetTroopsUnlocked();
		BoostsAvailable = profile.Boosts.GetOwnedBoosts();
		TroopShuttle activeShuttle = profile.Squads.GetActiveShuttle();
		if (activeShuttle != null) {
			List<TroopTemplate> oldTroops = activeShuttle.GetTroops();
			// Troops are gathered in one pass and swapped in a second, and MaybeFillShuttle runs
			// only after every swap is done.
			List<TroopTemplate> swapOutTroops = new List<TroopTemplate>();
			foreach (TroopTemplate troop in oldTroops) {
				if (!profile.Troops.IsAvailableForBattle(troop)) {
					swapOutTroops.Add(troop);
				}
			}
			foreach (TroopTemplate swapOutTroop in swapOutTroops) {
				activeShuttle.SwapOutUnavailableTroop(swapOutTroop, profile.Troops);
			}
			profile.Squads.MaybeFillShuttle(activeShuttle);
		}
	}

	public override WorldType GetWorldType()
	{
		return WorldType.BATTLE_ZONE;
	}

	public void PopulateRewardsForBattleZone() {
		// If the profile is not a UserProfile, Rewards is still created but no winning rewards are
		// added.
		UserProfile profile = Attacker.Profile as UserProfile;
		if (Rewards == null) {
			Rewards = new BattleSetupRewards();
		}
		if (profile == null) {
			return;
		}

		if (Rewards.WinningRewards == null) {
			Rewards.WinningRewards = new List<BaseReward>();
		}

		// Zone rewards are appended, so anything already in WinningRewards is kept.
		if (battleZone != null) {
			Rewards.WinningRewards.AddRange(battleZone.rewards);
		}
	}

	public override void AttachWorldComponents(TileWorld world)
	{
		base.AttachWorldComponents(world);
		var attackerState = new WorldAttackerState();
		world.Add(attackerState);
		if (PreviousProgress != null) {
			attackerState.PopulateFromSetupTo(PreviousProgress);
		}
		var battle = new BattleDirector();
		world.Add(battle);
		world.Add(new InputRecorder());
		world.Add(new UnityInputProvider());
	}

	public override void GetRequiredAssetBundles(GetBundlesVisitor visitor)
	{
		base.GetRequiredAssetBundles(visitor);

		if (Shuttle != null) {
			visitor.VisitList(Shuttle.GetTroops());
		}
	}

	public void SetPrototype(PrototypeConfig proto)
	{
		Logger.InfoCh(
			"config", 
			"Using prototype config: ", proto);

		// An empty troop list leaves TroopsAvailable and Shuttle untouched, even when shuttles are
		// configured.
		if (proto.troops.Length > 0) {
			TroopsAvailable = new List<TroopTemplate>();
			foreach (TroopTemplate troop in proto.troops) {
				TroopsAvailable.Add(troop);
			}
			List<TroopTemplate> shuffledTroopTypes = new List<TroopTemplate>();
			shuffledTroopTypes.AddRange(TroopsAvailable);
			if (proto.shuttles.Length > 0) {
				ShuttleTemplate shuttleTemplate = proto.shuttles[0];
				TroopShuttle shuttle = new TroopShuttle(shuttleTemplate, 0);
				System.Random rnd = new System.Random();
				// Each iteration picks a random remaining troop type and removes it, so no type
				// repeats. The loop stops early when types run out: for example, 5 slots and 3
				// troops fill only 3 slots.
				for (int i = 0; i < shuttle.template.numSlots && shuffledTroopTypes.Count > 0; i++) {
					int index = rnd.Next(0, shuffledTroopTypes.Count);	
					shuttle.AddTroop(shuffledTroopTypes[index], 1);
					shuffledTroopTypes.RemoveAt(index);
				}
				Shuttle = shuttle;
			}
		}
	}

	/// <summary>
	/// An existing Shuttle is only refreshed from the profile. Otherwise troops come from
	/// initialBattleSetup first, then from saved progress, then from the profile's squads. Combiner
	/// uses the same precedence but is left unchanged if already set.
	/// </summary>
	protected void SetUpTroops(PlayerToAttackTO battle, UserProfile profile) {
		if (Shuttle == null) {
			var shuttleTemplate = profile.Squads.ActiveShuttleTemplate;
			if (battle.initialBattleSetup != null) {
				Shuttle = AddTroopsToShuttle(shuttleTemplate, battle.initialBattleSetup.troops);
			} else if (battle.progress != null) {
				Shuttle = AddTroopsToShuttle(shuttleTemplate, battle.progress.troops);
			} else {
				profile.Squads.PopulateToBattleSetup(this);
			}
		} else {
			Shuttle.UpdateTroops(profile);
		}

		if (Combiner == null) {
			if (battle.initialBattleSetup != null) {
				Combiner = Config.Shared.GetCombinerLevelTemplateById(battle.initialBattleSetup.selectedCombinerLevelTemplateId);
			} else if (battle.progress != null) {
				Combiner = Config.Shared.GetCombinerLevelTemplateById(battle.progress.combinerUsed);
			} else {
				profile.Combiners.PopulateToBattleSetup(this);
			}
		}
	}

	/// <summary>
	/// Builds a new shuttle from the given template, looks each troop up by config id and adds it
	/// at its recorded technique level; an empty array gives an empty shuttle.
	/// </summary>
	private TroopShuttle AddTroopsToShuttle(ShuttleTemplate shuttleTemplate, BattleTroopTO[] troops) {
		TroopShuttle shuttle = new TroopShuttle(shuttleTemplate, 0);
		foreach (BattleTroopTO troopTO in troops) {
			TroopTemplate template = Config.Shared.GetTroopById(troopTO.troopConfigId);
			shuttle.AddTroop(template, troopTO.techniqueLevel); 
		}
		return shuttle;
	}
		
	public override TroopSubViewComponent.AnimatorControllerType GetTroopsAnimatorControllerType()
	{
		return TroopSubViewComponent.AnimatorControllerType.Battle;
	}

	public override bool IsOriginalBattleOrReplay()
	{
		return true;
	}
}

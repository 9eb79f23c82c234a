/*
 * Collects every input applied during a battle and builds the battle result and replay objects
 * from it. InputsPreApply appends each tick's batch to one list in arrival order. PopulateToTO
 * copies those inputs and the health of surviving buildings into the replay. It also fills in the
 * start time, both players' names, ids, factions, alliances and perks, and the loot totals per
 * resource type. Destruction, winner, honour and event-point changes and the session debug log are
 * added too. Destruction and the winner are read from the BattleDirector as they stand at the time
 * of the call.
 */
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
public class InputRecorder : BaseInputRecorder
{
	private readonly List<PlayerInputTO> inputs = new List<PlayerInputTO>();

	public override void InputsPreApply(IEnumerable<PlayerInputTO> inputs)
	{
		// AddRange copies the batch's references into this list now, so the recording keeps them
		// even after the provider starts a new list.
		this.inputs.AddRange(inputs);
	}

	public override void InputsPostApply(IEnumerable<PlayerInputTO> inputs)
	{
	}

	public void PopulateToTO(BattleResultTO result)
	{
		WorldSetup setup = base.World.Setup;
		BattleReplayTO battleReplayTO = new BattleReplayTO();
		this.PopulateToTO(battleReplayTO);
		result.replay = battleReplayTO;
		// The timestamp is the server time at the current tick minus the time the battle took,
		// stored as Unix milliseconds.
		result.timestamp = (ulong)DateUtils.DateTimeToUnixMSTimestamp(base.World.ServerTimeAtTick.Subtract(ConfigUtils.GetTimeTaken(result, false)));
		WorldPlayerInfo attackerInfo = base.World.OffensiveOwner.PlayerInfo;
		WorldPlayerInfo defenderInfo = base.World.DefensiveOwner.PlayerInfo;
		result.attackerName = LangLocaliseTest.PostProcessUILabel(null, attackerInfo.Name, false);
		result.attackerClide = attackerInfo.Clide;
		if (attackerInfo.Faction != null && attackerInfo.Faction.HasFaction())
		{
			result.attackerFaction = attackerInfo.Faction.Faction.id;
		}
		if (attackerInfo.Alliance != null)
		{
			result.attackerAlliance = attackerInfo.Alliance.PopulateToTO();
		}
		result.defenderName = LangLocaliseTest.PostProcessUILabel(null, defenderInfo.Name, false);
		result.defenderClide = defenderInfo.Clide;
		if (defenderInfo.Faction != null && defenderInfo.Faction.HasFaction())
		{
			result.defenderFaction = defenderInfo.Faction.Faction.id;
		}
		if (defenderInfo.Alliance != null)
		{
			result.defenderAlliance = defenderInfo.Alliance.PopulateToTO();
		}
		if (attackerInfo.Perks != null)
		{
			ArrayUtils.AddToArray<string>(ref result.attackerPerkIds, attackerInfo.Perks.GetIds());
		}
		if (defenderInfo.Perks != null)
		{
			ArrayUtils.AddToArray<string>(ref result.defenderPerkIds, defenderInfo.Perks.GetIds());
		}
		if (setup is PVPWorldSetup)
		{
			PVPWorldSetup pVPWorldSetup = setup as PVPWorldSetup;
			result.battleId = pVPWorldSetup.battleId;
			result.contestNodeId = pVPWorldSetup.ContestNodeId;
		}
		result.type = setup.GetBattleType();
		result.raidable = ResourceDistributionUtils.CreateRaided(setup.Raidable, base.World);
		// Loot from each raided building is summed per resource type into result.raided, which is
		// created at the first stolen resource. Mine and storage amounts are kept apart: 50 of one
		// type from each of two mines gives a mineAmount of 100. Buildings of other types create
		// the entry but add no amount.
		foreach (RaidableBuildingTO building in result.raidable.buildings)
		{
			foreach (com.torvinex.wolf.config.Resource stolenResource in building.stolen)
			{
				if (result.raided == null)
				{
					result.raided = new RaidedTO();
				}
				RaidedResourceTO raidedResourceTO = null;
				foreach (RaidedResourceTO existing in result.raided.resources)
				{
					if (stolenResource.type == existing.type)
					{
						raidedResourceTO = existing;
						break;
					}
				}
				if (raidedResourceTO == null)
				{
					RaidedResourceTO newEntry = new RaidedResourceTO();
					newEntry.type = stolenResource.type;
					raidedResourceTO = newEntry;
					ArrayUtils.AddToArray<RaidedResourceTO>(ref result.raided.resources, raidedResourceTO);
				}
				if (building.type == RaidableBuildingTO.RaidableBuildingType.MINE)
				{
					raidedResourceTO.mineAmount = (int)((uint)raidedResourceTO.mineAmount + stolenResource.amount);
				}
				else if (building.type == RaidableBuildingTO.RaidableBuildingType.STORAGE)
				{
					raidedResourceTO.storageAmount = (int)((uint)raidedResourceTO.storageAmount + stolenResource.amount);
				}
			}
		}
		BattleDirector battleDirector = base.World.FindComponent<BattleDirector>();
		if (battleDirector != null)
		{
			result.destruction = (float)battleDirector.GetDestructionDonePercent();
			result.attackerWon = battleDirector.AttackerWon;
			// When the attacker loses, the honour from the losing rewards is recorded as the
			// defender's change. When the attacker wins, the honour from the winning rewards is
			// recorded as the attacker's change.
			if (!result.attackerWon)
			{
				StoredResources losingResources = setup.Rewards.LosingResources;
				result.defenderHonourChange = losingResources.Get(ResourceType.HONOUR);
			}
			else
			{
				StoredResources winningResources = setup.Rewards.WinningResources;
				result.attackerHonourChange = winningResources.Get(ResourceType.HONOUR);
				// Event points are filled in only when the defender's profile is a UserProfile.
				// The after balance is the before balance plus the points the director reports:
				// 120 plus 30 gives 150.
				UserProfile userProfile = (base.World.DefensiveOwner.PlayerInfo == null) ? null : (base.World.DefensiveOwner.PlayerInfo.Profile as UserProfile);
				if (userProfile != null)
				{
					int eventPoints = userProfile.EventPoints.eventPoints;
					result.beforeEventPointsBalance = eventPoints;
					int eventPointsOrPotentialEventPoints = battleDirector.GetEventPointsOrPotentialEventPoints(true);
					result.afterEventPointsBalance = eventPoints + eventPointsOrPotentialEventPoints;
					result.deltaEventPoints = eventPointsOrPotentialEventPoints;
				}
			}
		}
		result.debugInfo = base.World.WorldSession.GetDebugLog();
	}

	protected override void PopulateToTO(BattleReplayTO replay)
	{
		base.PopulateToTO(replay);
		// The replay gets an array copy of every input recorded so far.
		replay.inputs = this.inputs.ToArray();
		List<SurvivingBuildingTO> survivingBuildings = new List<SurvivingBuildingTO>();
		base.World.Entities.ForEachTargetableBuilding(delegate(EntityBuilding building)
		{
			SurvivingBuildingTO survivingBuilding = new SurvivingBuildingTO();
			survivingBuilding.buildingId = building.Entity.Id.ToString();
			// Each targetable building still present is written with its id and Health divided by
			// MaxHealth.
			survivingBuilding.healthPercentage = building.Status.Health / building.Status.MaxHealth;
			survivingBuildings.Add(survivingBuilding);
			return true;
		});
		replay.survivingBuildings = survivingBuildings.ToArray();
	}
}

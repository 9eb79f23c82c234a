/*
 * Builds the world setup for replaying a recorded battle from a BattleResultTO. The constructor
 * fills in missing factions from the local session profile and rebuilds both players when either
 * faction is known. It also resolves the battle zone, copies names, perks, alliances and troop
 * levels, and derives the shuttle, deployed troops and combiner from the recorded replay.
 * AttachWorldComponents then feeds the recorded inputs into a ReplayInputProvider so the world
 * plays back the stored actions instead of live input. The remaining overrides report
 * replay-specific values taken from the result or from flags set by the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

public class ReplayWorldSetup : WorldSetup
{
	/// <summary>
	/// Selects the defensive rather than the offensive loading text in GetLoadingString.
	/// </summary>
	public bool IsUserAttackedReplay;

	public Action CancelledReplayOverride;

	public Action EndedReplayOverride;

	public BattleReplayId ReplayId;

	public readonly BattleResultTO resultTo;

	/// <summary>
	/// Returned by IsOriginalBattleOrReplay.
	/// </summary>
	public bool ImmediateReplay;

	public BattleType battleType;

	/// <summary>
	/// Taken from the result's deltaEventPoints and returned by GetEventPointsOnWin.
	/// </summary>
	private int eventPointsOnWin;

	private static int ValidatorRequestNumber;

	/// <summary>
	/// Backs CanShareReplay; the constructor never sets it, so it stays false unless a caller sets
	/// it.
	/// </summary>
	public bool CanShare { get; set; }

	/// <summary>
	/// One entry per recorded deploy input whose troop id resolves, so repeated deploys of the same
	/// troop appear repeatedly.
	/// </summary>
	public List<TroopTemplate> TroopsDeployed { get; private set; }

	public ReplayWorldSetup(VillageLayout layout, BattleResultTO resultTo, TroopLevelsTO troops) : base(null, null)
	{
		TroopsDeployed = new List<TroopTemplate>();
		if (resultTo != null)
		{
			battleType = (resultTo.type);
			// Only when the result names neither faction is the local profile's faction used, and
			// only for the side whose Clide matches the local profile.
			if (string.IsNullOrEmpty(resultTo.attackerFaction) && string.IsNullOrEmpty(resultTo.defenderFaction))
			{
				if (Session.HasProfile && resultTo.attackerClide == Session.Instance.Profile.Clide)
				{
					if (Session.Instance.Profile.Faction != null && Session.Instance.Profile.Faction.Faction != null)
					{
						resultTo.attackerFaction = Session.Instance.Profile.Faction.Faction.id;
					}
				}
				else if (Session.HasProfile && resultTo.defenderClide == Session.Instance.Profile.Clide)
				{
					if (Session.Instance.Profile.Faction != null && Session.Instance.Profile.Faction.Faction != null)
					{
						resultTo.defenderFaction = Session.Instance.Profile.Faction.Faction.id;
					}
				}
			}
			// Players are replaced only when at least one faction is known; otherwise the players
			// from the base setup are kept.
			if (!string.IsNullOrEmpty(resultTo.attackerFaction) || !string.IsNullOrEmpty(resultTo.defenderFaction))
			{
				Players.Clear();
				// Index 0 is built as the defender and index 1 as the attacker, matching the Clide
				// and faction assignments below.
				for (int j = 0; j < 2; j++)
				{
					PlayerFaction playerFaction = new PlayerFaction();
					if (j == 0)
					{
						playerFaction.SetFaction(Config.Shared.GetFactionConfigById(resultTo.defenderFaction));
					}
					else
					{
						playerFaction.SetFaction(Config.Shared.GetFactionConfigById(resultTo.attackerFaction));
					}
					WorldPlayerInfo worldPlayerInfo = new WorldPlayerInfo(j, null, playerFaction);
					// The defender (index 0) gets a reddish colour (0.8, 0.33, 0.33) and the
					// attacker a bluish one (0.33, 0.33, 0.8).
					worldPlayerInfo.Color = ((j != 0) ? new Color(0.33f, 0.33f, 0.8f) : new Color(0.8f, 0.33f, 0.33f));
					if (j == 0)
					{
						worldPlayerInfo.Clide = resultTo.defenderClide;
					}
					else
					{
						worldPlayerInfo.Clide = resultTo.attackerClide;
					}
					Players.Add(worldPlayerInfo);
				}
			}
			if (!string.IsNullOrEmpty(resultTo.battleZoneId))
			{
				// Seasonal battles look the id up among event battle zones and use the zone config
				// those wrap; other types look it up as a plain battle zone.
				if (battleType == BattleType.SEASONAL)
				{
					EventBattleZoneTemplate eventBattleZoneConfigById = Config.Shared.GetEventBattleZoneConfigById(resultTo.battleZoneId);
					if (eventBattleZoneConfigById != null)
					{
						battleZone = eventBattleZoneConfigById.battleZoneConfig;
					}
					else if (!string.IsNullOrEmpty(resultTo.battleZoneId))
					{
						Logger.Warn("Battle zone set, but not found: " + resultTo.battleZoneId);
					}
				}
				else
				{
					battleZone = Config.Shared.GetBattleZoneConfigById(resultTo.battleZoneId);
				}
				if (!string.IsNullOrEmpty(resultTo.battleZoneId) && battleZone == null)
				{
					Logger.Warn("Battle zone set, but not found: " + resultTo.battleZoneId + " " + battleType);
				}
			}
		}
		// The base constructor received a null layout, so the layout is assigned here.
		Layout = layout;
		WorldSession = typeof(ReplayWorldSession);
		this.resultTo = resultTo;
		if (!string.IsNullOrEmpty(resultTo.contestNodeId))
		{
			// A result tied to a contest node turns off the upgrading state for this world.
			CanHaveUpgradingState = false;
		}
		WorldPlayerInfo attacker = Attacker;
		WorldPlayerInfo defender = Defender;
		attacker.Perks = new PerksCollection(resultTo.attackerPerkIds);
		defender.Perks = new PerksCollection(resultTo.defenderPerkIds);
		attacker.Clide = resultTo.attackerClide;
		defender.Clide = resultTo.defenderClide;
		if (!string.IsNullOrEmpty(resultTo.attackerName))
		{
			attacker.Name = resultTo.attackerName;
		}
		if (!string.IsNullOrEmpty(resultTo.defenderName))
		{
			defender.Name = resultTo.defenderName;
		}
		// Alliance data is populated only when a session exists; otherwise the players keep
		// whatever alliance they already had.
		if (Session.Exists)
		{
			if (resultTo.attackerAlliance != null)
			{
				attacker.Alliance = Session.Instance.Alliances.PopulateFromTO(resultTo.attackerAlliance, true);
			}
			if (resultTo.defenderAlliance != null)
			{
				defender.Alliance = Session.Instance.Alliances.PopulateFromTO(resultTo.defenderAlliance, true);
			}
		}
		Factory = typeof(BattleEntityFactory);
		Raidable = resultTo.raidable;
		eventPointsOnWin = resultTo.deltaEventPoints;
		// Start time is the result timestamp minus the battle duration, in milliseconds; a
		// timestamp of 100000 with 30 seconds taken gives 70000.
		StartingServerTimeStamp = (long)((double)resultTo.timestamp - ConfigUtils.GetTimeTaken(resultTo, false).TotalMilliseconds);
		// A profile is created if needed so the defender's troop levels have somewhere to be
		// loaded.
		if (Defender.Profile == null)
		{
			Defender.Profile = new PlayerProfile();
		}
		Defender.Profile.Troops.PopulateFromTroopsTO(troops);
		BattleReplayTO replay = resultTo.replay;
		if (replay != null)
		{
			BattleTroopTO[] replayTroops = replay.troops;
			if (replayTroops != null)
			{
				List<ShuttleTemplate> shuttleTemplates = new List<ShuttleTemplate>();
				// Cleared first so the shuttle stays null when no troop's shuttle id resolves; the
				// first distinct template found becomes the shuttle at level 0.
				Shuttle = null;
				foreach (BattleTroopTO battleTroopTO in replayTroops)
				{
					ShuttleTemplate shuttleTemplateById = Config.Shared.GetShuttleTemplateById(battleTroopTO.shuttleId);
					if (shuttleTemplateById != null && !shuttleTemplates.Contains(shuttleTemplateById))
					{
						shuttleTemplates.Add(shuttleTemplateById);
						if (Shuttle == null)
						{
							Shuttle = new TroopShuttle(shuttleTemplateById, 0);
						}
					}
				}
			}
			foreach (PlayerInputTO input in replay.inputs)
			{
				if (input.type == PlayerInputTO.Type.DEPLOY_TROOP && input.deployTroop != null)
				{
					TroopTemplate troopById = Config.Shared.GetTroopById(input.deployTroop.troopId);
					if (troopById != null)
					{
						TroopsDeployed.Add(troopById);
					}
				}
			}
			Combiner = Config.Shared.GetCombinerLevelTemplateById(replay.combinerUsed);
		}
	}

	public override WorldType GetWorldType()
	{
		return WorldType.REPLAY;
	}

	public override void AttachWorldComponents(TileWorld world)
	{
		base.AttachWorldComponents(world);
		// Base components are attached first; the attacker state is then seeded from the replay
		// before the director and input components are added.
		WorldAttackerState worldAttackerState = new WorldAttackerState();
		world.Add(worldAttackerState);
		if (resultTo != null)
		{
			worldAttackerState.PopulateFromSetupTo(resultTo.replay);
		}
		world.Add(new BattleDirector(0f));
		ReplayInputProvider replayInputProvider = new ReplayInputProvider();
		// The recorded inputs drive the battle, taking the place of live player input.
		replayInputProvider.PopulateFromTO(resultTo.replay.inputs);
		world.Add(replayInputProvider);
		world.Add(new InputRecorder());
	}

	public override void GetRequiredAssetBundles(GetBundlesVisitor visitor)
	{
		base.GetRequiredAssetBundles(visitor);
		// Adds the deployed troops so their asset bundles are loaded before playback.
		visitor.VisitList(TroopsDeployed);
	}

	public override void CopyTo(WorldSetup target)
	{
		base.CopyTo(target);
		// Only the two callbacks and the battle type are carried over; everything else comes from
		// the base copy.
		if (target is ReplayWorldSetup)
		{
			ReplayWorldSetup replayWorldSetup = target as ReplayWorldSetup;
			replayWorldSetup.CancelledReplayOverride = CancelledReplayOverride;
			replayWorldSetup.EndedReplayOverride = EndedReplayOverride;
			replayWorldSetup.battleType = battleType;
		}
	}

	public override TroopTemplate[] GetOffensiveTroops()
	{
		// Unlike TroopsDeployed, this filters only on a present deployTroop rather than on the
		// input type, and passes each lookup result through unchanged.
		PlayerInputTO[] inputs = resultTo.replay.inputs;
		IEnumerable<PlayerInputTO> deployInputs = inputs.Where((PlayerInputTO i) => i.deployTroop != null);
		return deployInputs.Select((PlayerInputTO i) => Config.Shared.GetTroopById(i.deployTroop.troopId)).ToArray<TroopTemplate>();
	}

	public override TroopSubViewComponent.AnimatorControllerType GetTroopsAnimatorControllerType()
	{
		return TroopSubViewComponent.AnimatorControllerType.Battle;
	}

	public override string GetLoadingString()
	{
		return (!IsUserAttackedReplay) ? Lang.Tran("loading-replay-offensive", "Replaying historical archive") : Lang.Tran("loading-replay-defensive", "Replaying historical defense archive");
	}

	public override bool IsOriginalBattleOrReplay()
	{
		return ImmediateReplay;
	}

	public override BattleType GetBattleType()
	{
		return battleType;
	}

	public override int GetEventPointsOnWin()
	{
		return eventPointsOnWin;
	}

	public StoredResources GetDefenceRewards()
	{
		StoredResources storedResources = new StoredResources();
		// Negative amounts are allowed so an honour loss is kept as a negative value; a zero
		// change leaves the collection empty.
		storedResources.NegativeAllowed = true;
		if (resultTo.defenderHonourChange != 0)
		{
			storedResources.Add(ResourceType.HONOUR, resultTo.defenderHonourChange);
		}
		return storedResources;
	}

	public override bool CanShareReplay()
	{
		return CanShare;
	}
}

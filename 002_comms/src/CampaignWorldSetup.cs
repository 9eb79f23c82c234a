/*
 * Builds a campaign battle from a CampaignLevel. The constructor takes the campaign's layout and
 * triggers and fills the player slots, swapping them when the user defends; in that case it copies
 * the layout from the user's live home world. It then picks the combiner and shuttle and turns the
 * campaign loot not yet raided into raidable buildings. At attach time it hooks BattleDirector
 * stage changes to pay for the battle once at countdown and to save campaign progress on
 * completion. It also scales troop XP by the node multiplier and turns off replay sharing and
 * viewing.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class CampaignWorldSetup : BattleWorldSetup
{
	public CampaignLevel Campaign { get; private set; }
	public PlayerCampaignNode PlayerNode { get; private set; }

	/// <summary>
	/// Set from the constructor and flipped to true at the first countdown, so the pay command is
	/// enqueued at most once per setup.
	/// </summary>
	private bool alreadyPaid;

	public CampaignWorldSetup(CampaignLevel campaign, PlayerCampaignNode playerNode = null, bool hasAlreadyPaid = false, PlayerToAttackTO battle = null) : base(campaign.layout) {
		WorldSession = typeof(CampaignWorldSession);
		Campaign = campaign;
		PlayerNode = playerNode;
		Layout = campaign.layout;
		Triggers = campaign.triggers;
		alreadyPaid = hasAlreadyPaid;

		// When the user defends, the roles flip: the user's profile goes into the Defender slot
		// and the campaign id into the Attacker slot's Clide.
		WorldPlayerInfo attacker = campaign.userIsDefender ? Defender : Attacker;
		WorldPlayerInfo defender = campaign.userIsDefender ? Attacker : Defender;

		attacker.SetProfile(Session.Instance.Profile);
		defender.Clide = campaign.id;
		if (Campaign.userIsDefender) {
			// Replaces the campaign layout assigned above with a snapshot of the buildings in
			// TileWorld.Primary.
			Layout = MakeLayoutFromUserVillage();
		}
		// The campaign name, translated with itself as fallback, takes priority over the node
		// template name; with neither, the defender keeps its current name.
		if (!string.IsNullOrEmpty(campaign.name)) {
			defender.Name = Lang.Tran(campaign.name, campaign.name);
		} else if (playerNode != null && !string.IsNullOrEmpty(playerNode.NodeTemplate.name)) {
			defender.Name = Lang.Tran(playerNode.NodeTemplate.name);
		}
		TroopUpgradePath[] campaignTroops = campaign.troopList;
		UserProfile profile = Session.Instance.Profile;
		CombinerLevelTemplate combinerAvailable = Campaign.combinerAvailable;
		if (battle != null) {
			SetUpTroops(battle, profile);
		}
		// A campaign-supplied combiner overrides whatever SetUpTroops chose. When both factions
		// are known and differ from the user's, the rival level template is used instead.
		if (combinerAvailable != null) {
			FactionConfig combinerFaction = combinerAvailable.combiner.faction;
			FactionConfig userFaction = profile.Faction.Faction;
			if (combinerFaction != null && userFaction != null && combinerFaction != userFaction) {
				Combiner = CombinerUtils.GetRivalLevelTemplate(combinerAvailable);
			} else {
				Combiner = combinerAvailable;
			}
		} else if (Combiner == null) {
			Combiner = profile.Combiners.ActiveCombinerLevelTemplate;
		}

		// Without a shuttle from battle data, the user's active shuttle is used and its squad is
		// rewritten. For each campaign upgrade path, the squad takes the first user troop on that
		// path or its rival path. If the user has no battle-ready troops, a level 1 troop from the
		// first path is used.
		if (Shuttle == null) { 
			Shuttle = profile.Squads.GetActiveShuttle();
			if (campaignTroops != null && campaignTroops.Length > 0) {
				//take the first troop from the list;
				List<TroopTemplate> userTroops = profile.Troops.GetTroopsAvailableForBattle();
				if (userTroops == null) {
					userTroops = new List<TroopTemplate>();
				}
				if (userTroops.Count == 0) {
					userTroops.Add(EntityConfigUtils.FindTroopByPathAndLevel(campaignTroops.First(), 1));
				}
				List<TroopTemplate> newSquad = new List<TroopTemplate>();
				foreach (TroopUpgradePath upgradePath in campaignTroops) {
					foreach (TroopTemplate user in userTroops) {
						if (upgradePath != null && user != null) {
							if ((upgradePath.rivalUpgradePath == user.troopUpgradePath) || (user.troopUpgradePath == upgradePath)) {
								newSquad.Add(user);
								break;
							}
						}
					}
				}
				profile.Squads.SaveSquadToIndex(Shuttle.GetIndex(), newSquad);
			}
		}

		profile.Squads.UpdateBattleSetups();
		var resources = new StoredResources();
		// Loot minus what was already raided from this node, e.g. 1000 of a resource with 400
		// raided leaves 600 to distribute.
		resources.Add(campaign.loot);
		if (playerNode != null) {
			resources.Spend(playerNode.Raided);
		}

		var raidables = new List<RaidableTO>();
		foreach (ResourceTemplate resource in Config.Shared.resourceTemplates) {
			int native = resources.Get(resource.type);
			if (native > 0) {
				raidables.Add(ResourceDistributionUtils.CreateDistributedRaidable(Layout, resource.type, native, true));
			}
		}
		// Only the building entries of each per-resource raidable are merged into the single
		// Raidable.
		Raidable = new RaidableTO();

		for(int r1 = 0; r1 < raidables.Count; r1++)
		{
			RaidableTO natRaidable = raidables[r1];
			if ((natRaidable != null) && (natRaidable.buildings != null) && (natRaidable.buildings.Length > 0))
			{
				ArrayUtils.AddToArray(ref Raidable.buildings, natRaidable.buildings);
			}
		}
	}

	/// <summary>
	/// Each building becomes a layout entry with its top-left tile, template id, entity id and a
	/// fresh BuildingState; entities that are not buildings are skipped.
	/// </summary>
	private com.torvinex.wolf.config.VillageLayout MakeLayoutFromUserVillage()
	{
		var layout = new VillageLayout();
		TileWorld world = TileWorld.Primary;
		var buildings = world.Entities.IterateBuildings ();
		var entities = new List<LayoutEntity> ();
		foreach (EntityBuilding building in buildings) {
			var layoutEntity = new LayoutEntity ();
			layoutEntity.building = new BuildingState ();
			layoutEntity.x = building.Position.TopLeft.x;
			layoutEntity.y = building.Position.TopLeft.y;
			layoutEntity.entityId = building.TemplateAsBuilding.id;
			layoutEntity.type = LayoutEntityType.BUILDING;
			layoutEntity.id = (uint) building.Entity.Id;
			entities.Add (layoutEntity);
		}
		layout.entities = entities.ToArray ();
		return layout;
	}

	public override void AttachWorldComponents(TileWorld world)
	{
		base.AttachWorldComponents(world);
		// The handler depends on PlayerNode, so campaigns without a node neither pay nor save
		// progress.
		if (PlayerNode != null) {
			world.FindComponent<BattleDirector>().StageChanged += stage => {
				if (stage == BattleDirectorStage.Countdown) {
					if (!alreadyPaid) {
						comms.PayForBattleCommand.EnqueueForCampaign(PlayerNode);
						alreadyPaid = true;
					}
				} 
				else if (stage == BattleDirectorStage.CompleteAndGapResolved) {
					comms.SaveCampaignCommand.CreateAndEnqueue(PlayerNode, world);
				}
			};
		}
		if (Campaign.userIsDefender) {
			var battle = world.FindComponent<BattleDirector>();
			battle.StartImmediately = true;
		}
	}

	public override void GetRequiredAssetBundles(GetBundlesVisitor visitor)
	{
		base.GetRequiredAssetBundles(visitor);
		visitor.VisitList(Campaign.triggers);
		visitor.VisitList(Campaign.troopList);
		SearchForCombinersOutpost(visitor);
	}

	public override BattleType GetBattleType()
	{
		return BattleType.CAMPAIGN;
	}

	public override bool ShouldViewRegisterModels()
	{
		// Views pre-register when there is no campaign or when the campaign requests it.
		return (Campaign == null || Campaign.preRegisterViews);
	}

	public override CampaignNode GetCampaignNode() {
		if (PlayerNode != null) {
			return PlayerNode.NodeTemplate;
		}
		return null;
	}

	public override string GetLoadingString() 
	{
		return Lang.Tran("loading-world-campaign","Arriving at target");
	}

	public override FactionConfig GetWorldFaction() {
		if (Campaign != null && Campaign.userIsDefender) {
			return Session.Instance.Profile.GetFactionConfig();
		}
		return base.GetWorldFaction ();
	}

	public override void AddInputsAndXpAndReturnTimesToBattleResult (BattleResultTO battleResult, TileWorld world)
	{
		base.AddInputsAndXpAndReturnTimesToBattleResult (battleResult, world);
		if (PlayerNode != null) {
			foreach (TroopExperienceEarnedTO teTO in battleResult.troopsExperienceEarned) {
				// The result is floored after multiplying, e.g. 25 XP with a 1.5 multiplier gives
				// 37.
				teTO.xpEarned = Mathf.FloorToInt(teTO.xpEarned * PlayerNode.NodeTemplate.troopXpMultiplier);
				Logger.LogCh("troops", "After battlezone multiplier, " + teTO.troopId + " earns " + teTO.xpEarned);
			}
		}
	}

	public override bool CanShareReplay()
	{
		return false;
	}

	public override bool CanViewReplay()
	{
		return false;
	}

	/// <summary>
	/// Runs only when the campaign offers a combiner. It visits every combiner that a layout
	/// building can spawn, using the rival template when that combiner's faction differs from the
	/// world faction.
	/// </summary>
	private void SearchForCombinersOutpost(GetBundlesVisitor visitor)
	{
		if (Campaign.combinerAvailable != null) {
			foreach (LayoutEntity building in Layout.entities) {
				if (building.building != null) {
					BuildingTemplate buildingConfig = Config.Shared.GetBuildingById(building.entityId);
					if (buildingConfig != null && buildingConfig.combatAbilities != null) {
						EntityCombatAbilitiesTemplate combatAbilities = buildingConfig.combatAbilities;
						foreach(AbilityTemplate aT in combatAbilities.abilities) {
							if (aT != null && aT.spawnCombiner != null) {
								CombinerLevelTemplate deployedCombiner = aT.spawnCombiner;
								FactionConfig deployerFaction = deployedCombiner.combiner.faction;
								if (deployerFaction != null && deployerFaction != GetWorldFaction()) {
									deployedCombiner = CombinerUtils.GetRivalLevelTemplate(deployedCombiner);
								}
								visitor.Visit(deployedCombiner);
							}
						}
					}
				}
			}
		}
	}
}

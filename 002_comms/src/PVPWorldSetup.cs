/*
 * Prepares a player-versus-player battle from server data in a PlayerToAttackTO. Create builds
 * both WorldPlayerInfo entries with their profiles and perks and constructs the setup. It then
 * fills in troops, raidable data, battle type, win and loss resources, event points, saved
 * progress and extra triggers. Before the battle, PopulatePvPBattleRewards records the zone and
 * streaks and adds the stored win and loss resources to the rewards. Afterwards,
 * PopulateToBattleResult reports the event point balance before and after.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class PVPWorldSetup : BattleWorldSetup
{
	public string battleId;
	public long villageSnapshotTimestamp;
	public string ContestNodeId;
	public bool AdvancePvpBattleStage;
	public int BattleStreak;
	public int BestBattleStreak;
	public MatchMakingPickStats MatchMakingPickStats;
	public bool IsWar = false;
	public BattleType battleType;
	/// <summary>
	/// Stored from server data; GetEventPointsOnWin returns it only for EVENT battles and returns 0
	/// otherwise.
	/// </summary>
	private int eventPointsOnWin;

	public PlayerToAttackTO PlayerToAttack;
	private StoredResources winResources = new StoredResources();
	private StoredResources lossResources = new StoredResources();

	public PVPWorldSetup(string battleId, VillageLayout layout, long villageSnapshotTimestamp, List<WorldPlayerInfo> players, MatchMakingPickStats matchMakingPickStats) : base(layout,players) {
		this.battleId = battleId;
		this.villageSnapshotTimestamp = villageSnapshotTimestamp;
		MatchMakingPickStats = matchMakingPickStats;
		CanUseDonatedTroops = true;
		WorldSession = typeof(PVPBattleWorldSession);
	}

	public static PVPWorldSetup Create(PlayerToAttackTO battle)
	{
		PlayerTO defender = battle.player;

		Logger.LogCh("comms", "PVPWorldSetup.Create - Entities.Count = " + defender.villageLayout.entities.Length);

		UserProfile attacker = Session.Instance.Profile;

        var defenderProfile = new PlayerProfile();
        defenderProfile.PopulateFromTO(defender, false, true);

        // A blank name is replaced by a generated one before the profile goes into its player
        // info.
        if (string.IsNullOrEmpty(defenderProfile.Name)) {
			defenderProfile.Name = NameGen.MakeName();
		}
		WorldPlayerInfo attackerInfo = new WorldPlayerInfo(index: 0, profile: defenderProfile);
		attackerInfo.Perks = new PerksCollection(battle.defenderPerkIds);

		WorldPlayerInfo defenderInfo = new WorldPlayerInfo(index: 1, profile: attacker);
		if (String.IsNullOrEmpty(defenderInfo.Name)) {
			defenderInfo.Name = Lang.Tran("myname-placeholder", "You");
		}
		defenderInfo.Perks = new PerksCollection(battle.attackerPerkIds);

		var setup = new PVPWorldSetup(
			battleId: battle.battleId, 
			layout: defender.villageLayout,
			villageSnapshotTimestamp: battle.villageSnapshotTimestamp,
			players: new List<WorldPlayerInfo>() { attackerInfo, defenderInfo },
			matchMakingPickStats: battle.pickStats); 
		setup.SetUpTroops(battle, attacker);
		setup.PlayerToAttack = battle;
		setup.Raidable = battle.raidable;
		setup.battleType = battle.battleType;
		// NegativeAllowed is set before SetFrom so negative amounts in the server data are
		// accepted as given.
		setup.winResources.NegativeAllowed = true;
		setup.winResources.SetFrom(battle.winResources);
		setup.lossResources.NegativeAllowed = true;
		setup.lossResources.SetFrom(battle.lossResources);
		setup.eventPointsOnWin = battle.eventPointsOnWin;
		// A profile without a flag gets one picked from its Clide.
		if (defenderProfile.Info.Flag == null) {
			defenderProfile.Info.SetPersonalFlag(ConfigUtils.RandomPersonalFlag(defenderProfile.Clide));
		}
		setup.PreviousProgress = battle.progress;
		// Battle triggers are appended to any triggers already on the setup.
		ArrayUtils.AddToArray(ref setup.Triggers, battle.triggers);

		return setup;
	}

	public override BattleResultTO PopulateToBattleResult(TileWorld world)
	{
		BattleResultTO result = base.PopulateToBattleResult(world);
		int balance = Session.Instance.Profile.EventPoints.eventPoints;
		result.beforeEventPointsBalance = balance;
		int pointsEarned;
		BattleDirector battleDirector = world.BattleDirector;
		// With no BattleDirector the delta is 0 and both balances match; otherwise, a balance of
		// 120 with 30 points earned gives 150 after.
		if (battleDirector != null) {
			pointsEarned = battleDirector.GetEventPointsOrPotentialEventPoints(true);
		} else {
			pointsEarned = 0;
		}
		result.afterEventPointsBalance = balance + pointsEarned;
		result.deltaEventPoints = pointsEarned;
		return result;
	}

	public override void AttachWorldComponents(TileWorld world)
	{
		// The battle id is registered for logging before any world component is attached.
		LogstashLogger.SetLastBattleId(battleId); 
		base.AttachWorldComponents(world);
		world.Add(new AuditInputRecorder());
		if (ConfigUtils.Resolve(Config.Shared.feature.battleCameraTracking)) {
			world.Add(new CameraTracker());
		}
	}

	public override BattleType GetBattleType()
	{
		return battleType;
	}

	public override void CopyTo(WorldSetup target) {
		base.CopyTo(target);
		// Beyond the base fields, only BattleStreak is copied, and only into another
		// PVPWorldSetup.
		if (target is PVPWorldSetup) {
			((PVPWorldSetup)target).BattleStreak = BattleStreak;
		}
	}

	public void PopulatePvPBattleRewards(BattleZoneTemplate zone) {
		// battleZone must be set before PopulateRewardsForBattleZone reads it. Without a
		// UserProfile the zone is stored, but no streaks or rewards are filled.
		battleZone = zone;

		UserProfile profile = Attacker.Profile as UserProfile;
		if (profile == null) {
			return;
		}
		BattleStreak = profile.Records.BattleStreak;
		BestBattleStreak = (int) profile.Stats.GetStat("battle-best-streak");

		PopulateRewardsForBattleZone();
		Rewards.WinningResources.Add(winResources.GetList());
		Rewards.LosingResources.Add(lossResources.GetList());
	}

	public override string GetLoadingString() 
	{
		return Lang.Tran("loading-world-pvp","Arriving at enemy base");
	}

	public override int GetEventPointsOnWin() {
		if (battleType == BattleType.EVENT) {
			return eventPointsOnWin;
		}
		return 0;
	}
}

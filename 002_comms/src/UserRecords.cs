/*
 * Keeps the player's battle history, village snapshots, rewards and timing markers, and applies
 * rewards to the rest of the profile. Poll time and battle streak round-trip through PlayerTO,
 * while the defence check time is loaded from the previous online time. ApplyReward dispatches on
 * the reward's runtime type to change resources, boosts, troops, player info or the world, and
 * reports the outcome in a RewardResults value. TryGetAutoReplayableDefence decides whether the
 * newest defence should be replayed, and it advances its check marker on every call.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using JsonFx.Json;

public class UserRecords : PlayerComponent
{
    /// <summary>
    /// Outcome of ApplyReward: the building fields are filled only for building rewards, and
    /// applied is false when nothing was changed here.
    /// </summary>
    public struct RewardResults
    {
        public long startTime;
        public uint buildingId;
        public Position buildingPosition;
        public bool applied;

        /// <summary>
        /// Copies the building fields into a claim TO; applied is not included.
        /// </summary>
        public RewardClaimDataTO PopulateToTO()
        {
            var claimData = new RewardClaimDataTO();
            claimData.buildingPosition = buildingPosition;
            claimData.buildingId = buildingId;
            claimData.startTime = startTime;
            return claimData;
        }
    }

    public int LastWarNodeIndex = -1;
    /// <summary>
    /// Stays at MinValue until a sync supplies a positive shield expiry.
    /// </summary>
    public DateTime ShieldExpiryTime;
    public bool LastBattleWonInCurrentSession = false;
    public long lastPollTime = 0;
    public long lastDefenceCheckTime = 0;
    public string LastMotD = null;

    public List<BattleResultTO> RecentDefences;
    public List<BattleResultTO> RecentAttacks;
    public List<VillageSnapshotTO> RecentSnapshots;
    public List<RewardTO> RecentRewards;
    public List<RewardDialog.RewardDialogCollection> QueuedRewards;
    public int BattleStreak;

    /// <summary>
    /// Raised only after a reward was actually applied, so not for chests or unknown types.
    /// </summary>
    public event Action<BaseReward> OnRewardApplied;

    public UserRecords()
    {
        ShieldExpiryTime = DateTime.MinValue;
        RecentDefences = new List<BattleResultTO>();
        RecentAttacks = new List<BattleResultTO>();
        RecentSnapshots = new List<VillageSnapshotTO>();
        RecentRewards = new List<RewardTO>();
        QueuedRewards = new List<RewardDialog.RewardDialogCollection>();
    }

    public override void PopulateFromTO(PlayerTO to)
    {
        base.PopulateFromTO(to);

        lastPollTime = to.profile.lastPollTime;
        // Loaded from the previous online time, so the first replay check after loading looks back
        // to that time.
        lastDefenceCheckTime = to.profile.previousOnlineTime;
        BattleStreak = to.profile.battleStage;
    }

    public override void PopulateToTO(PlayerTO to)
    {
        base.PopulateToTO(to);
        to.profile.lastPollTime = lastPollTime;
        to.profile.battleStage = BattleStreak;
    }

    public void InsertAllianceMotDIfRequired()
    {
        // Posts the alliance message of the day once per change. LastMotD is updated even when the
        // new text is empty, so an empty message is neither posted nor checked again.
        if (Profile.InAlliance && LastMotD != Profile.Alliance.Info.MotD)
        {
            LastMotD = Profile.Alliance.Info.MotD;
            if (!string.IsNullOrEmpty(LastMotD))
            {
                ChatNotification.AddToAllianceChat(LastMotD, Profile.Alliance.Info.MotdDate, false, Lang.Tran("alliance-motd"));
            }
        }
    }

    public VillageSnapshotTO FindVillageSnapshot(long villageTimestamp)
    {
        return RecentSnapshots.Find(to => to.timestamp == villageTimestamp);
    }

    public void AddVillageSnapshot(VillageSnapshotTO snapshot)
    {
        RecentSnapshots.Add(snapshot);
    }

    /// <summary>
    /// Ignores a battle whose id is already stored; a new unreconciled battle enqueues a reconcile
    /// command for the session profile.
    /// </summary>
    public void AddDefenceBattle(BattleResultTO battleResult)
    {
        if (RecentDefences.Exists(to => to.battleId == battleResult.battleId)) return;
        RecentDefences.Add(battleResult);
        if (!battleResult.reconciled)
        {
            comms.ReconcileAttacksCommand.CreateAndEnqueue(Session.Instance.Profile);
        }
    }

    /// <summary>
    /// Reads the stone harvest time that UserProfile resets when stones are spent from at or above
    /// the hard cap.
    /// </summary>
    public DateTime stonesHarvestTime
    {
        get
        {
            return DateUtils.UnixTimeStampToDateTime(profileExtraTo.stonesHarvestTime);
        }
    }

    /// <summary>
    /// Applies one reward by its runtime type, and the first matching branch wins.
    /// </summary>
    public RewardResults ApplyReward(BaseReward reward, UserInventory inventory)
    {
        RewardResults results = new RewardResults();
        results.applied = true;

        if (reward is CurrencyReward)
        {
            // Handle Currency
            var cr = ((CurrencyReward)reward).resource;
            Profile.Resources.Add(cr.type, cr.amount);
        }
        else if (reward is BattleBoosterReward)
        {
            // Handle Battle Booster, add to Booster component
            User.Boosts.AddBoost(((BattleBoosterReward)reward).boost_id);
        }
        else if (reward is LeagueLevelReward)
        {
            // Handle Leage Level
            LeagueLevelReward ll = reward as LeagueLevelReward;
            Profile.Info.LeagueLevel = ll.level;
        }
        else if (reward is BuildingReward)
        {
            // Handle Building, we will place it in the starting area of the TileWorld
            BuildingTemplate template = Config.Shared.GetBuildingById(((BuildingReward)reward).building_id);
            // The search for free space starts at the world centre, found by halving width and
            // height with a shift: a 40 by 30 world starts at 20, 15.
            TilePosition targetPosition = TileWorldUtils.FindFreeSpaceToFit(
                Profile.World,
                new UnityEngine.Vector3(Profile.World.Setup.Width >> 1, Profile.World.Setup.Height >> 1),
                template
            );

            // The id is generated once and used for both the entity and the results, so the claim
            // data refers to the same building.
            results.buildingId = (uint)Profile.World.Factory.GenerateId();
            results.buildingPosition = new Position
            {
                x = targetPosition.x,
                y = targetPosition.y
            };

            TileEntity entity = Profile.World.Factory.Add(
                template,
                Profile.World.Owners.UserOwner,
                (int)results.buildingId,
                targetPosition.x,
                targetPosition.y,
                0.0f
            );

            // The building is placed ready for completion, and its work start time goes into the
            // results in Unix milliseconds.
            entity.Building.SetBuildingReadyForCompletion(template);
            results.startTime = DateUtils.DateTimeToUnixMSTimestamp(entity.Building.WorkStartTime);

            var editor = TileWorld.Primary.Editor;
            // The new building is selected in the primary world's editor, when one exists.
            if (editor != null) editor.SetSelections(new List<TileEntity> { entity });
        }
        else if (reward is ChestReward)
        {
            results.applied = false; // We don't open chests here, its done in OnClaimReward
        }
        else if (reward is PlayerNameChangeReward)
        {
            int changes = ((PlayerNameChangeReward)reward).changes;
            Profile.Info.NameChangesAvailable += changes;
        }
        else if (reward is TroopSparkReward)
        {
            Logger.WarnCh("reward", "Troop Spark Reward is deprecated " + JsonWriter.Serialize(reward));
        }
        else if (reward is AdminTroopXpReward)
        {
            Profile.Troops.AddXpTroopXpReward(reward as AdminTroopXpReward);
        }
        else if (reward is PlayerXPReward)
        {
            Profile.Resources.Add(ResourceType.PLAYER_XP, ((PlayerXPReward)reward).xp);
        }
        else if (reward is RefillStonesReward)
        {
            int stonesCap = Profile.Resources.GetCap(ResourceType.STONES, hardCap: true);
            int stonesTotal = Profile.Resources.Get(ResourceType.STONES);

            // Only raises stones to the hard cap: with a cap of 100, a total of 40 becomes 100,
            // while 120 is left as is.
            if (stonesTotal < stonesCap)
            {
                Profile.Resources.Set(ResourceType.STONES, stonesCap);
            }
        }
        else if (reward is TroopUnlockReward)
        {
            // Handle troop unlock
            Profile.Troops.UnlockTroop(reward as TroopUnlockReward);
        }
        else
        {
            results.applied = false;
            Logger.WarnCh("reward", "Unknown reward " + JsonWriter.Serialize(reward));
        }

        if (results.applied && OnRewardApplied != null)
        {
            OnRewardApplied(reward);
        }

        return results;
    }

    /// <summary>
    /// Returns the newest stored defence if it should be replayed, else null. To qualify, it must
    /// be newer than the previous call's time (or a test feature forces it), must not be a contest
    /// battle, must pass the configured requirement and must have a resync request in its replay
    /// inputs.
    /// </summary>
    public BattleResultTO TryGetAutoReplayableDefence()
    {
        var previousCheckTime = lastDefenceCheckTime;
        lastDefenceCheckTime = ServerTime.Instance.GetCurrentTimeLong();

        var count = RecentDefences.Count;
        // No replay is offered when there is no earlier check time to compare against.
        if (count > 0 && previousCheckTime > 0)
        {
            var lastDefence = RecentDefences[count - 1];
            if (lastDefence.replay != null && lastDefence.replay.inputs != null)
            {
                if ((long)lastDefence.timestamp > previousCheckTime || GameFeatures.Instance.Test_AlwaysShowLastReplay)
                {
                    if (string.IsNullOrEmpty(lastDefence.contestNodeId))
                    {
                        if (Requirements.Eval(Config.WorldConfig.attackedReplayRequirement))
                        {
                            if (ArrayUtils.Exists(lastDefence.replay.inputs, (i) => i.type == PlayerInputTO.Type.RESYNC_REQ))
                            {
                                // Make sure to move latest check time to latest...
                                if (lastDefenceCheckTime < (long)lastDefence.timestamp)
                                {
                                    // If the defence is stamped ahead of now, the marker moves
                                    // past it: timestamp 1000 with now at 900 sets 1001, so the
                                    // next call does not offer the same defence.
                                    lastDefenceCheckTime = (long)lastDefence.timestamp + 1;
                                }

                                return lastDefence;
                            }
                        }
                    }
                }
            }
        }

        return null;
    }

    public int GetAttackCountSinceTime(long timestamp)
    {
        // Counts attacks stamped at or after the given time; the bound is inclusive.
        return RecentAttacks.FindAll(a => a.timestamp >= (ulong)timestamp).Count;
    }
}

/*
 * Holds the configuration a tile world is built from: the two players, village layout, canvas size
 * and walkable edges, troops, boosts, rewards and raid data. The constructor fills defaults,
 * taking canvas values from the shared config's default canvas layout or falling back to a 48 by
 * 48 size. Subclasses supply the world type and animator type and may override battle type,
 * assets, reward display and replay permissions. PopulateToTO builds the pre-battle setup object
 * from the shuttle and combiner. After a battle, PopulateToBattleResult and
 * AddInputsAndXpAndReturnTimesToBattleResult turn the world's final state and recorded inputs into
 * a result object.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public abstract class WorldSetup
{
    /// <summary>
    /// Index of each side in Players; the default constructor creates players 0 and 1 in this
    /// order.
    /// </summary>
    public const int DEFENDER_IDX = 0;
    public const int ATTACKER_IDX = 1;
    public int MaxDeployabilityGridCycle = 60;

    /// <summary>
    /// A list passed to the constructor replaces this one, so the caller's own list is held, and
    /// CopyTo later clears and refills a target's list in place.
    /// </summary>
    public readonly List<WorldPlayerInfo> Players = new List<WorldPlayerInfo>();

    public VillageLayout Layout;
    public Type Factory;
    public Type WorldSession;

    public bool GetTroopsFromUser;

    public TroopShuttle Shuttle;

    public CombinerLevelTemplate Combiner;

    public RaidableTO Raidable;

    public WorldTrigger[] Triggers = new WorldTrigger[0];
    public BattleSetupRewards Rewards;
    public List<TroopTemplate> TroopsAvailable = new List<TroopTemplate>();
    public List<OwnedBoost> BoostsAvailable = new List<OwnedBoost>();

    public bool IsUserHomeworld;
    /// <summary>
    /// Overrides some indicators e.g. trap indicators over walls
    /// </summary>
    public bool ShowUIOverlays;
    public bool ShowManaTargetOverlays;
    public bool CanUseDonatedTroops;
    public bool CanUseBoosts;
    public long StartingServerTimeStamp;

    public WorldSetup(VillageLayout layout = null, List<WorldPlayerInfo> players = null)
    {
        // Without a layout, a fresh one is built from the root config.
        Layout = layout != null ? layout : new VillageLayout(Config.Root);

        if (players == null)
        {
            for (int i = 0; i < 2; i++)
            {
                WorldPlayerInfo player = new WorldPlayerInfo(i, null, null);
                // Defender gets a red tint and attacker a blue one, so the two sides are told
                // apart without player data.
                player.Color = (i == DEFENDER_IDX) ? new Color(0.8f, 0.33f, 0.33f, 1f) : new Color(0.33f, 0.33f, 0.8f, 1f);
                Players.Add(player);
            }
        }
        else
        {
            Players = players;
        }

        Rewards = new BattleSetupRewards();

        // Every canvas value below comes from this layout; LandingZones and SetBuildingPositions
        // rely on it being present.
        CanvasLayout = Config.Shared.globals.defaultCanvasLayout;
        if (CanvasLayout != null)
        {
            Width = CanvasLayout.width;
            Height = CanvasLayout.height;
            CutTopLeft = CanvasLayout.cutTopLeft;
            CutTopRight = CanvasLayout.cutTopRight;
            CutBottomLeft = CanvasLayout.cutBottomLeft;
            CutBottomRight = CanvasLayout.cutBottomRight;
            WalkTopLeft = CanvasLayout.walkableTopLeft;
            WalkBottomLeft = CanvasLayout.walkableBottomLeft;
            WalkTopRight = CanvasLayout.walkableTopRight;
            WalkBottomRight = CanvasLayout.walkableBottomRight;
            WalkTop = CanvasLayout.walkableTop;
            WalkBottom = CanvasLayout.walkableBottom;
            WalkLeft = CanvasLayout.walkableLeft;
            WalkRight = CanvasLayout.walkableRight;
            SetBuildingPositions = new Dictionary<string, Vector2>();
            foreach (BuildingPosition pos in CanvasLayout.setBuildingPositions)
            {
                if (pos != null)
                {
                    // Many have setBuildings positions but no upgradePath connected?!?
                    if (pos.upgradePath != null)
                    {
                        // Keyed by upgrade path id; a later entry with the same id overwrites an
                        // earlier one, and entries without an upgrade path are dropped.
                        SetBuildingPositions[pos.upgradePath.id] = new Vector2(pos.x, pos.y);
                    }
                }
            }
        }
        else
        {
            // backwards compatibility - not used when layouts in the shared config are all set up
            Width = 48;
            Height = 48;
        }
    }

    public WorldPlayerInfo UserPlayer
    {
        get
        {
            // Null when there is no profile or when no player's Clide matches the profile's.
            return (!Session.HasProfile) ? null : Players.Find(p => Session.Instance.Profile.Clide == p.Clide);
        }
    }

    #region [ canvas layout config region start ]

    public int Width
    {
        get;
        private set;
    }

    public int Height
    {
        get;
        private set;
    }

    public int CutTopLeft
    {
        get;
        private set;
    }

    public int CutTopRight
    {
        get;
        private set;
    }

    public int CutBottomLeft
    {
        get;
        private set;
    }

    public int CutBottomRight
    {
        get;
        private set;
    }

    public bool WalkTopLeft
    {
        get;
        private set;
    }

    public bool WalkTopRight
    {
        get;
        private set;
    }

    public bool WalkBottomLeft
    {
        get;
        private set;
    }

    public bool WalkBottomRight
    {
        get;
        private set;
    }

    public bool WalkTop
    {
        get;
        private set;
    }

    public bool WalkRight
    {
        get;
        private set;
    }

    public bool WalkLeft
    {
        get;
        private set;
    }

    public bool WalkBottom
    {
        get;
        private set;
    }

    public CanvasLayoutConfig CanvasLayout
    {
        get;
        private set;
    }
    public LandingPadTemplate[] LandingZones
    {
        // Reads through CanvasLayout, so it is only usable when the constructor found a layout.
        get { return CanvasLayout.landingZones; }
    }

    public Dictionary<string, Vector2> SetBuildingPositions
    {
        get;
        private set;
    }

    #endregion [ canvas layout config region end ]

    public virtual BattleType GetBattleType()
    {
        return BattleType.RealPlayer;
    }

    public abstract WorldType GetWorldType();

    public abstract TroopSubViewComponent.AnimatorControllerType GetTroopsAnimatorControllerType();
    
    public virtual void AttachWorldComponents(TileWorld world)
    {
    }

    public bool IsPeaceful
    {
        get
        {
            WorldType worldType = GetWorldType();
            // Home and campaign worlds count as peaceful; this decides view registration, the
            // rival-faction swap and the pvp canvas below.
            return worldType == WorldType.Home || worldType == WorldType.Campaign;
        }
    }

    public WorldPlayerInfo GetPlayer(int index)
    {
        // Indices at or past Count give null, so Attacker or Defender is null when fewer players
        // were supplied.
        if (index >= Players.Count) return null;
        return Players[index];
    }

    public WorldPlayerInfo Attacker
    {
        get
        {
            return GetPlayer(ATTACKER_IDX);
        }
    }

    public WorldPlayerInfo Defender
    {
        get
        {
            return GetPlayer(DEFENDER_IDX);
        }
    }

    public virtual bool HasTutorialScript()
    {
        return Triggers != null && Triggers.Length > 0;
    }

    public float GetOffenceBonusResourceMultiplier(ResourceType res)
    {
        // Starts from 0 and adds only the attacker's gold plunder perk; every other resource, or a
        // missing attacker or perk set, gives 0.
        float multiplier = 0f;
        PerksCollection perks = Attacker == null ? null : Attacker.Perks;
        if (perks != null)
        {
            switch (res)
            {
                case ResourceType.Gold:
                    multiplier = perks.GetAddedValue(PerkModifierType.GoldPlundered, multiplier);
                    break;
            }
        }
        return multiplier;
    }

    public virtual void GetRequiredAssetBundles(GetBundlesVisitor visitor)
    {
        if (Combiner != null)
        {
            visitor.Visit(Combiner);
        }
    }

    public virtual void CopyTo(WorldSetup target)
    {
        target.Width = this.Width;
        target.Height = this.Height;
        // Players are copied into the target's existing list, while the other lists and objects
        // are shared by reference; members not set here, such as Shuttle, Combiner and Triggers,
        // keep the target's values.
        target.Players.Clear();
        target.Players.AddRange(this.Players);
        target.Layout = this.Layout;
        target.Rewards = this.Rewards;
        target.TroopsAvailable = this.TroopsAvailable;
        target.Raidable = this.Raidable;
        target.IsUserHomeworld = this.IsUserHomeworld;
        target.CanHaveUpgradingState = this.CanHaveUpgradingState;
        target.ShowUIOverlays = this.ShowUIOverlays;
        target.BoostsAvailable = this.BoostsAvailable;
    }

    protected void SetDebugTroops()
    {
        // Replaces the available troops with every level 1 troop template in the shared config.
        TroopsAvailable.Clear();
        TroopsAvailable.AddRange(Config.Shared.troops.Where(
            t => t.level == 1));
    }

    public bool ShowVisitedPlayerProfileDialog = true;

    public bool ShowResultScreen = true;

    public int FindTotalResourceGivenToRaid(ResourceType type)
    {
        // Total amount of one resource type over all raidable buildings; 0 when there is no raid
        // data.
        int result = 0;
        if (Raidable != null)
        {
            foreach (RaidableBuildingTO raidableBuilding in Raidable.buildings)
            {
                foreach (Resource resource in raidableBuilding.resource)
                {
                    if (resource.type == type)
                    {
                        result += resource.amount;
                    }
                }
            }
        }

        return result;
    }

    public virtual List<Resource> GetAttackerRewardResourcesForDisplay(bool won)
    {
        if (Rewards == null)
        {
            // A setup without rewards still returns a list, so callers need no null check.
            return new List<Resource>();
        }

        return won ? Rewards.WinningResources.GetList() : Rewards.LosingResources.GetList();
    }

    /// <summary>
    /// This method depends on TileWorld when called through Unity, it enforces that.
    /// May be overriden to do things that need TileWorld in non-Unity as well.
    /// </summary>
    public virtual bool ShouldViewRegisterModels()
    {
        // By default only non-peaceful worlds register models with the view.
        return !IsPeaceful;
    }

    public BattleSetupTO PopulateToTO()
    {
        BattleSetupTO battleSetup = new BattleSetupTO();

        if (Shuttle != null)
        {
            List<BattleTroopTO> bTos = Shuttle.GetBattleTroopTOs();
            // The shuttle's battle troops are appended to the transfer object's troop array;
            // without a shuttle the array keeps its default.
            ArrayUtils.AddToArray(ref battleSetup.troops, bTos);
        }

        // An empty id stands for no combiner.
        battleSetup.selectedCombinerLevelTemplateId = (Combiner != null) ? Combiner.id : string.Empty;

        return battleSetup;
    }

    public virtual float[] GetPathfinderRadiuses()
    {
        // An empty radius list in the battle config falls back to the two radii 0 and 1.
        if (Config.Shared.battleConfig.collidableRadiusRanges.Length < 1)
        {
            //tmp value until values are properly balanced
            return new float[] {0f, 1f};
        }
        return Config.Shared.battleConfig.collidableRadiusRanges.ToArray();
    }

    public virtual BattleResultTO PopulateToBattleResult(TileWorld world)
    {
        RaidableTO raidedRaidable = null;
        if (Raidable != null)
        {
            // The raid result is derived from the world's state at call time.
            raidedRaidable = ResourceDistributionUtils.CreateRaided(Raidable, world);
        }

        var defender = Defender;
        // A missing defender gives an empty clide here, as it does for the name on the next
        // lines.
        string defenderClide = defender == null ? string.Empty : defender.Clide;
        BattleResultTO resultModel = new BattleResultTO()
        {
            raidable = raidedRaidable,
            defenderClide = defenderClide,
            defenderName = defender == null ? string.Empty : defender.Name,
            attackerClide = Attacker == null ? string.Empty : Attacker.Clide,
            attackerName = Attacker == null ? string.Empty : Attacker.Name,
            type = GetBattleType()
        };

        var worldTimers = world.BattleDirector;
        // The battle director's finish time is used once it has been set; otherwise the current
        // server time stamps the result.
        if (worldTimers != null && worldTimers.ServerTimeFinished != default(DateTime))
        {
            resultModel.timestamp = (ulong)DateUtils.DateTimeToUnixMs(worldTimers.ServerTimeFinished);
        }
        else
        {
            resultModel.timestamp = (ulong)ServerTime.Instance.GetCurrentTimeLong();
        }

        AddInputsAndXpAndReturnTimesToBattleResult(resultModel, world);

        TileEntity castle = world.Entities.FindCastle();
        if (castle != null)
        {
            // Destruction is the castle's lost health share: a health ratio of 0.25 gives 0.75;
            // with no castle found it counts as fully destroyed.
            resultModel.castleDestruction = (1f - castle.Status.HealthRatio);
        }
        else
        {
            resultModel.castleDestruction = 1f;
        }

        if (Attacker != null && Attacker.Alliance != null)
        {
            resultModel.attackerAlliance = Attacker.Alliance.PopulateToTO();
        }

        if (battleZone != null)
        {
            // battleZone is assigned outside this class; only its id goes into the result here.
            resultModel.battleZoneId = battleZone.id;
        }

        return resultModel;
    }

    /// <summary>
    /// Lets the input recorder fill the replay, then splits the world's destruction XP evenly over
    /// the deploy inputs and, when return times are enabled, stamps each deployed troop's last use
    /// time.
    /// </summary>
    public virtual void AddInputsAndXpAndReturnTimesToBattleResult(BattleResultTO battleResult, TileWorld world)
    {
        if (battleResult != null && world != null)
        {
            InputRecorder inputRecorder = world.FindComponent<InputRecorder>();
            if (inputRecorder != null)
            {
                inputRecorder.PopulateToTO(battleResult);
                if (battleResult.replay != null && battleResult.replay.inputs != null)
                {
                    var inputDeploys = battleResult.replay.inputs;
                    string[] destroyingTroopIds = null;
                    if (inputDeploys != null)
                    {
                        var playerDeployInput = ArrayUtils.FindAll(inputDeploys, i => i.deployTroop != null);
                        // One id per deploy input, so a troop deployed three times appears three
                        // times and gets three shares below.
                        destroyingTroopIds = Array.ConvertAll(playerDeployInput, i => i.deployTroop.troopId);
                    }

                    int destruction = ResourceDistributionUtils.CalculateDestructionXP(world);

                    bool useTroopsForRegen = TroopReturnTimeUtil.IsReturnTimeEnabled();
                    if (destroyingTroopIds != null && destroyingTroopIds.Length > 0)
                    {
                        if (useTroopsForRegen || destruction > 0)
                        {
                            // Integer division drops the remainder: 100 XP over 3 deploys gives 33
                            // each. It gives 0 when deploys outnumber destruction points, and then
                            // no XP entries are added.
                            int destructionXP = destruction / destroyingTroopIds.Length;
                            Logger.LogCh("troops", "XP per troop: " + destructionXP);
                            if (destructionXP > 0)
                            {
                                // These arrays start empty here and grow by one entry per deploy
                                // in the loop below.
                                battleResult.troopsExperienceEarned = new TroopExperienceEarnedTO[0];
                            }
                            if (useTroopsForRegen)
                            {
                                battleResult.troopLastUsedTimes = new TroopUseTimeTO[0];
                            }
                            if (world.Setup != null)
                            {
                                // Set when any deployed id is absent from the setup's offensive
                                // troops; the entries are still added and only an error is logged.
                                bool detectedSomeTroopIdsDoNotCorrectlyDeriveFromWorldSetup = false;
                                var troopsInSetup = world.Setup.GetOffensiveTroops();
                                foreach (string troopId in destroyingTroopIds)
                                {
                                    detectedSomeTroopIdsDoNotCorrectlyDeriveFromWorldSetup |=
                                        ArrayUtils.Find(troopsInSetup, x => x.id == troopId) == null;
                                    if (destructionXP > 0)
                                    {
                                        ArrayUtils.AddToArray(ref battleResult.troopsExperienceEarned,
                                            new TroopExperienceEarnedTO
                                            {
                                                troopId = troopId,
                                                xpEarned = destructionXP
                                            });
                                    }
                                    if(useTroopsForRegen)
                                    {
                                        ArrayUtils.AddToArray(ref battleResult.troopLastUsedTimes,
                                                new TroopUseTimeTO
                                                {
                                                    troopId = troopId,
                                                    lastUsedTime = ServerTime.Instance.GetCurrentTimeLong(),
                                                });
                                    }
                                }
                                if (detectedSomeTroopIdsDoNotCorrectlyDeriveFromWorldSetup)
                                {
                                    Logger.ErrorCh("troops", ErrorCode.LogicFlawed,
                                        "Deployed troop that was not present in the world setup"
                                        + " - Setup: " + string.Join(",", troopsInSetup.Select(t => t.id).ToArray())
                                        + " Deployed: " + string.Join(",", destroyingTroopIds));
                                }
                            }
                        }
                    }
                    if (battleZone != null && battleResult.troopsExperienceEarned != null)
                    {
                        foreach (var xpEarned in battleResult.troopsExperienceEarned)
                        {
                            // The battle zone multiplier is applied after the split and floored:
                            // 33 XP at 1.5 gives 49.
                            xpEarned.xpEarned = Mathf.FloorToInt(xpEarned.xpEarned * battleZone.xpMultiplier);
                            Logger.LogCh("troops", "After battlezone multiplier, " + xpEarned.troopId + " earns " +
                                         xpEarned.xpEarned);
                        }
                    }
                }
            }
        }
    }

    public Vector2? GetValidPosition(TileEntity entity)
    {
        Vector2 position;
        // Gives the fixed canvas position for the building's upgrade path, or null for
        // non-buildings and for paths without one.
        if (entity != null && entity.TemplateAsBuilding != null && entity.TemplateAsBuilding.buildingUpgradePath != null
            && SetBuildingPositions.ContainsKey(entity.TemplateAsBuilding.buildingUpgradePath.id)
            && SetBuildingPositions.TryGetValue(entity.TemplateAsBuilding.buildingUpgradePath.id, out position))
        {
            return position;
        }
        return null;
    }

    public TroopLevelsTO GetTroopLevelsTO()
    {
        if (Defender != null && Defender.Profile != null && Defender.Profile.Troops != null)
        {
            // Levels come from the defender's profile; null when any link in that chain is
            // missing.
            return Defender.Profile.Troops.PopulateToTroopTO();
        }
        return null;
    }

    public BattleZoneTemplate battleZone;
    public List<TroopLevelTO> PreBattleTroopLevels = new List<TroopLevelTO>();

    public virtual CampaignNode GetCampaignNode()
    {
        return null;
    }

    public virtual TroopTemplate[] GetOffensiveTroops()
    {
        // No shuttle means no offensive troops.
        return Shuttle == null ? new TroopTemplate[0] : Shuttle.GetTroops().ToArray();
    }

    public virtual string GetLoadingString()
    {
        return Lang.Tran("loading-world");
    }

    public virtual bool IsOriginalBattleOrReplay()
    {
        return false;
    }

    public virtual FactionConfig GetWorldFaction()
    {
        FactionConfig faction = null;
        // The defender's faction wins; otherwise the local user's faction is used, swapped for its
        // rival in non-peaceful worlds when a rival is set. That fallback needs a session profile.
        if (Defender != null && Defender.Faction != null)
        {
            faction = Defender.Faction.Faction;
        }
        if (faction == null)
        {
            Session session = Session.Instance;
            faction = session.Profile.Faction.Faction;
            if (faction != null && !IsPeaceful)
            {
                faction = faction.rivalFaction ?? faction;
            }
        }
        return faction;
    }
    
    public CanvasConfig GetCanvasConfig()
    {
        // First look for a canvas with a scene bundle
        var config = Config.Shared.GetCanvaseById("home");
        // A null sceneBundle keeps the shared canvas; only a missing canvas or an empty bundle
        // array falls back.
        if (config == null || (config.sceneBundle != null && config.sceneBundle.Length < 1))
        {
            // Fall back to the baked in canvas, otherwise the world will fail to load for lack of assets
            config = Config.SharedBaked.GetCanvaseById("home");
        }

        // If it's a raid, look it up with an other id
        if (!IsPeaceful)
        {
            bool isReplayWorld = this is ReplayWorldSetup;
            bool isDefendingHomeWorld = Defender.Clide == Session.Instance.Profile.Clide;
            // Raids use the baked pvp canvas, except a replay in which the local user is the
            // defender, which keeps the home canvas. Defender must be set on this path.
            if (!isReplayWorld || !isDefendingHomeWorld)
            {
                config = Config.SharedBaked.GetCanvaseById("pvp");
            }
        }

        return config;
    }

    public virtual int GetEventPointsOnWin()
    {
        return 0;
    }

    /// <summary>
    /// Search "// needs to sync with share button in result panel"
    /// </summary>
    public virtual bool CanShareReplay()
    {
        return true;
    }

    public virtual bool CanViewReplay()
    {
        return true;
    }

    /// <summary>
    /// Copied by CopyTo along with the display flags.
    /// </summary>
    public bool CanHaveUpgradingState = true;
}

/// <summary>
/// Separate win and loss resource totals for the attacker; both stores accept negative amounts.
/// </summary>
public class BattleSetupRewards
{
    public BattleSetupRewards()
    {
        WinningResources = new StoredResources();
        WinningResources.NegativeAllowed = true;
        LosingResources = new StoredResources();
        LosingResources.NegativeAllowed = true;
    }

    public StoredResources WinningResources
    {
        get;
        private set;
    }

    public StoredResources LosingResources
    {
        get;
        private set;
    }

    /// <summary>
    /// Not created by the constructor, so it is null until assigned.
    /// </summary>
    public List<BaseReward> WinningRewards;
}

/*
 * Holds the signed-in player's profile. The constructor attaches a set of components and wires
 * rules that run on resource changes. Load rebuilds the profile from the local protobuf save or
 * seeds a new village, PopulateFromSync overlays server sync data and then writes the save, and
 * Save serialises it back. Rate-game, push-notification and timeline state live in profileExtraTo
 * and are sent through commands as each changes. Switch updates are deferred: SendSwitches only
 * raises a flag, and Update enqueues one command when the flag is set.
 */
using com.torvinex.wolf.config;
using com.torvinex.wolf.commands;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.model;

public class UserProfile : PlayerProfile, ISessionManaged
{
    /// <summary>
    /// File name shared by Load, Save, Delete and IsNewInstall, so all four address the same local
    /// save.
    /// </summary>
    public const string PROFILE_SAVE = "MyProfile.bytes";

    public readonly UserRecords Records;
    public readonly UserContests Contests;
    public readonly UserQuests Quests;
    public readonly UserBoosts Boosts;
    public readonly PlayerStats Stats;
    public readonly UserCampaign Campaign;
    public readonly UserTimelines Timelines;
    public readonly UserInventory Inventory;
    public readonly UserRoosterData RoosterData;
    public readonly UserScheduledItems ScheduledItems;
    public readonly UserEventPoints EventPoints;
    public readonly UserEventPointsRewards EventPointsRewards; 

    /// <summary>
    /// Null when no session exists, so callers must check for null instead of assuming a profile is
    /// loaded.
    /// </summary>
    public static UserProfile Current { get { return !Session.Exists ? null : Session.Instance.Profile; } }


    public UserProfile()
    {
        // Each component is kept in its field and also registered with the base profile;
        // UserRecords and UserRoosterData, for instance, override PopulateFromTO and PopulateToTO
        // to take part in loading and saving.
        AddComponent(Records = new UserRecords());
        AddComponent(Contests = new UserContests());
        AddComponent(Quests = new UserQuests());
        AddComponent(Stats = new PlayerStats());
        AddComponent(Campaign = new UserCampaign());
        AddComponent(Timelines = new UserTimelines());
        AddComponent(Inventory = new UserInventory());
        AddComponent(RoosterData = new UserRoosterData());
        AddComponent(Boosts = new UserBoosts());
        AddComponent(ScheduledItems = new UserScheduledItems());
        AddComponent(EventPoints = new UserEventPoints());
        AddComponent(EventPointsRewards = new UserEventPointsRewards());

        // Runs on every resource change: the world owner is told of the delta first, then
        // type-specific rules apply to honour, stones and loyalty.
        Resources.Changed += delegate(ResourceType type, int total, int delta)
            {
                // Before a world is set, EntitiesOwner is not consulted, so changes during early
                // loading are not forwarded to it.
                if (World != null)
                    EntitiesOwner.OnResourceGained(type, delta);

                if (type == ResourceType.HONOUR)
                {
                    var maxHonor = Config.Globals.eliteModeHonourThreshold;
                    // Honour above the elite-mode threshold is clamped back only while the
                    // elite-mode contest says to cap: with a threshold of 5000, a gain to 5200
                    // sets honour to 5000. If Set raises Changed again, the total then equals the
                    // threshold, so this test fails and the clamp does not repeat.
                    if (total > maxHonor && Contests.EliteMode.ShouldCapHonor())
                    {
                        Resources.Set(ResourceType.HONOUR, (int)maxHonor);
                    }
                }
                else if (type == ResourceType.STONES)
                {
                    if (delta < 0)
                    {
                        // total minus delta is the amount before spending. With a hard cap of 100,
                        // spending 30 to leave 80 gives 110, which is at or above the cap, so the
                        // harvest clock restarts. Spending from 90 down to 60 gives 90, and the
                        // clock is left alone.
                        if (total-delta >= Resources.GetCap(ResourceType.STONES, hardCap: true))
                            profileExtraTo.stonesHarvestTime = ServerTime.Instance.GetCurrentTimeLong();       // reset harvest time when we spend stones above cap
                    }
                }
                else if (type == ResourceType.LOYALTY)
                {
                    // The raw delta is recorded against the member's loyalty-earned stat, so a
                    // negative change is added too; outside an alliance, or without a membership,
                    // nothing is recorded.
                    if(InAlliance)
                    {
                        var membership = this.Alliance.FindPlayerMembership();
                        if(membership != null)
                        membership.IncrementTimeStat("loyalty-earned", delta);
                    }
                }
            };

        // Caps come from the world's entity owner; until a world is set, every cap reads as 0.
        Resources.CapDelegate = (resourceType) => (EntitiesOwner == null) ? 0 : EntitiesOwner.GetResourceCap(resourceType);

    }

    /// <summary>
    /// On any membership change, sets the one-time alliance-joined switch if config defines it and
    /// it is unset. It then clears alliance chat on a leave or a move, and finally lets the base
    /// class finish.
    /// </summary>
    protected override void OnAllianceMembershipChanged(AllianceMember prevMembership)
    {
        // Record that the user has joined an alliance
        if (Config.Shared.GetPlayerSwitcheById("alliancejoined") != null && Info.HasSwitch("alliancejoined") == false) Info.SetSwitch("alliancejoined", true);

        AllianceMember membership = AllianceMembership;
        // Only print if the alliance changed, AND athe user was in an alliance before
        if (prevMembership != null && prevMembership.Alliance != null)
        {
            // Leaving (the new membership is null) and moving to a different alliance both clear
            // chat; joining from no alliance does not.
            if (membership == null || prevMembership.Alliance != membership.Alliance)
            {
                Logger.InfoCh("alliance", "User have changed alliance, new alliance: " + ((membership == null) ? string.Empty : membership.Alliance.Name));
                Session.Instance.Chat.ClearAllianceChats();
            }
        }
        base.OnAllianceMembershipChanged(prevMembership);
    }

    /// <summary>
    /// A profile counts as new only when no local save file exists; server state is not checked.
    /// </summary>
    public static bool IsNewInstall()
    {
        return !ProtobufPersistence.HasFile(PROFILE_SAVE);
    }

    /// <summary>
    /// Applies a sync response in order: player data with its village, then shield, contests,
    /// attack log, skill factor and event points. It ends by saving locally, so a later offline
    /// Load starts from this state.
    /// </summary>
    public virtual void PopulateFromSync(RespSync sync)
    {
        // populate from personal details...
        PopulateFromTO(sync.player, loadVillage: true);

        // adjust shield expiry to server time...
        if (sync.shieldExpiry > 0)
        {
            // A zero or negative expiry leaves the current shield time untouched.
            Records.ShieldExpiryTime = DateUtils.UnixTimeStampToDateTime(sync.shieldExpiry);
        }

        // populate from contests...
        Contests.PopulateFromTOs(sync.contest);

        // populate from attacks...
        Records.RecentAttacks.AddRange(sync.attackLog);

        // The skill factor goes into a static battle-zone setting, not into this profile.
        BattleZoneUtils.SetSkillFactor(sync.skillFactor);

        EventPoints.PopulateFromTOs(sync.pointsEventParticipations);
        EventPointsRewards.PopulateFromTOs(sync.eventRewardRecord);

        // Saving last captures everything set above; Save does nothing if the sync left World
        // null.
        Save();
    }

    public void OnPrePollNotification()
    {
        Contests.OnPrePollNotification();
    }

    /// <summary>
    /// If no prototype is passed, the saved player is loaded when present. If no world results and
    /// canCreateNew is true, a new install is seeded from config; otherwise only a warning is
    /// logged and World stays null.
    /// </summary>
    public void Load(bool canCreateNew, PrototypeConfig proto = null)
    {
        var to = ProtobufPersistence.Load<PlayerTO>(PROFILE_SAVE, Config.Root);
        // A prototype takes priority, so the file is read but not applied.
        if (to != null && proto == null)
        {
            Logger.InfoCh("persist", "Populating from offline");
            PopulateFromTO(to, loadVillage: true);
        }

        if (World == null)
        {
            if (canCreateNew)
            {
                Logger.InfoCh("persist", "creating new install");

                // assign random faction if no tutorial faction move, or else faction will be poulated from prototype
                if (GameFeatures.Instance.Features_OverrideTutorialGroup <= 0)
                    Faction.AssignRandom();

                // With a prototype, troops and squads both come from it; without one, only default
                // troops are ensured.
                if (proto != null)
                {
                    Troops.PopulateFromPrototype(proto);
                    Squads.PopulateFromPrototype(proto);
                }
                else
                {
                    Troops.EnsureDefaultTroops();
                }

                // populate village
                string villageId = Config.GetDefaultVillageId();
                CampaignLevel campaignLevel = Config.Shared.GetCampaignLevelById(villageId);
                // The prototype's campaign level replaces the default village level, even when it
                // is null.
                if (proto != null)
                {
                    campaignLevel = proto.campaignLevel;
                }
                // Falls back to an empty VillageLayout when the level or its layout is missing, so
                // a world is still built.
                VillageLayout layout = (campaignLevel == null || campaignLevel.layout == null) ? null : campaignLevel.layout;
                VillageLayout fixedLayout = layout ?? new VillageLayout();

                UserProfile userToConsider = this;
                // The new world holds a single player entry, index 0, for this profile.
                var playerInfoList = new List<WorldPlayerInfo>() {
					new WorldPlayerInfo(0,userToConsider,null)
				};
                var setup = new CanvasWorldSetup(fixedLayout, playerInfoList);
                // SetWorld also attaches the building-finished handler to the new world's owner.
                SetWorld(new TileWorld(setup));

                // populate resources
                Resources.Set(ResourceType.GOLD, Config.Shared.globals.seededGold);
                // Starting balances come from shared globals and are set after SetWorld, so the
                // resource handler and cap delegate already see a world.
                Resources.Set(ResourceType.PLATINUM, Config.Shared.globals.seededPlatinum);
                Resources.Set(ResourceType.PREMIUM, Config.Shared.globals.seededPremium);
                Resources.Set(ResourceType.STONES, Config.Shared.globals.seededStones);
                Resources.Set(ResourceType.HONOUR, Config.Shared.globals.seededHonour);
                Resources.Set(ResourceType.ALLOY, Config.Shared.globals.seededAlloy);
                Resources.Set(ResourceType.SPARK, Config.Shared.globals.seededSpark);
                Resources.Set(ResourceType.MATERIAL_3, Config.Shared.globals.seededOre13);
                Resources.Set(ResourceType.COMBINER_SPARK_1, Config.Shared.globals.seededCombinerSpark1);
                Resources.Set(ResourceType.COMBINER_SPARK_2, Config.Shared.globals.seededCombinerSpark1);

                // Free battle-stone top-ups and the tutorial group also come from globals; the
                // group is cast to int for storage.
                profileExtraTo.freeBattleStoneTopups = Config.Shared.globals.initialFreeBattleStoneTopups;

                // tutorial v2
                profileExtraTo.tutorialGroup = (int)Config.Shared.globals.abTestTrackerTutorialGroup;
            }
            else
            {
                // Reached when there is no usable save and creation is not allowed; callers must
                // handle World staying null.
                Logger.WarnCh("persist", "Profile load: world is null.");
            }
        }
    }

    /// <summary>
    /// After each world change, HandleOwnedBuildingFinished is attached to that world's entities
    /// owner, so finishing a troop ship migrates shuttles.
    /// </summary>
    public override void SetWorld(TileWorld world)
    {
        base.SetWorld(world);
        EntitiesOwner.OwnedBuildingFinished += HandleOwnedBuildingFinished;
    }

    private void HandleOwnedBuildingFinished(EntityBuilding building)
    {
        // Only troop-ship buildings trigger the migration; a building without a building template
        // is ignored.
        if (building.TemplateAsBuilding != null && building.TemplateAsBuilding.type == BuildingType.TROOP_SHIP)
            Squads.MigrateShuttles();
    }


    /// <summary>
    /// Writes the local save, but only once a world exists. An active layout edit is cancelled
    /// first, so the snapshot is taken with edit mode closed.
    /// </summary>
    public void Save()
    {
        if (World != null)
        {
            var editor = World.Editor;
            if (editor != null && editor.EditMode)
            {
                editor.CancelEditMode();
            }
            ProtobufPersistence.Save<PlayerTO>(PopulateToTO(), PROFILE_SAVE);
        }
    }

    public static void Delete()
    {
        ProtobufPersistence.Delete(PROFILE_SAVE);
    }

    /// <summary>
    /// Needs a membership, a role on it and canChangeFlag on that role; if any link is missing, the
    /// result is false.
    /// </summary>
    public bool CanChangeAllianceFlag()
    {
        return AllianceMembership != null && AllianceMembership.Role != null && AllianceMembership.Role.canChangeFlag;
    }

    /// <summary>
    /// Returns the first timeline status with that id, or null when none matches.
    /// </summary>
    public TimelineStatusTO GetInAppPurchaseTimeline(string timerId)
    {
        return profileExtraTo.timelineStatuses.FirstOrDefault(t => t.timelineId == timerId);
    }

    /// <summary>
    /// Looks up each timeline status in config and finds its current step. Returns the bundle of
    /// the first bundle step whose SKU matches, or null; statuses with no config, non-bundle steps
    /// and steps without a bundle are skipped.
    /// </summary>
    public InAppPurchaseBundle GetTimelineBundleActive(string skuId)
    {
        foreach (var timeline in profileExtraTo.timelineStatuses)
        {
            var ct = Config.Shared.GetInAppPurchaseBundleTimelineById(timeline.timelineId);
            if (ct != null)
            {
                var step = ArrayUtils.Find<InAppPurchaseTimelineStep>(ct.steps, s => s.id == timeline.timelineStepId);
                if (step is InAppPurchaseTimelineStepBundle)
                {
                    var bundleStep = step as InAppPurchaseTimelineStepBundle;
                    if (bundleStep.bundle != null && bundleStep.bundle.sku_id == skuId)
                        return bundleStep.bundle;
                }
            }
        }
        return null;
    }

    public void ConfirmRateGame()
    {
        // HasAlreadyRatedGame compares against this same literal, so the two must change together.
        profileExtraTo.rateGameClientVersion = "1.0.0.20";
        profileExtraTo.rateGameConfirmedTime = ServerTime.Instance.GetCurrentTimeLong();
        // Rate-game changes are sent immediately rather than waiting for Save.
        SendRateGame();
    }

    public void DismissRateGame()
    {
        profileExtraTo.rateGameDismissedTime = ServerTime.Instance.GetCurrentTimeLong();
        SendRateGame();
    }

    /// <summary>
    /// Resets all three fields, so HasAlreadyRatedGame returns false again.
    /// </summary>
    public void ClearRateGame()
    {
        profileExtraTo.rateGameClientVersion = string.Empty;
        profileExtraTo.rateGameConfirmedTime = 0;
        profileExtraTo.rateGameDismissedTime = 0;
        SendRateGame();
    }

    public bool HasAlreadyRatedGame()
    {
        return "1.0.0.20" == profileExtraTo.rateGameClientVersion;
    }

    public void ConfirmPushNotification()
    {
        profileExtraTo.pushNotificationConfirmedTime = ServerTime.Instance.GetCurrentTimeLong();
        SendPushNotificationTimes();
    }

    public void DismissPushNotification()
    {
        profileExtraTo.pushNotificationDismissedTime = ServerTime.Instance.GetCurrentTimeLong();
        SendPushNotificationTimes();
    }

    /// <summary>
    /// Returns true if the player has already confirmed to receive notifications. 
    /// </summary>
    /// <returns>True if the player has already confirmed</returns>
    public bool HasConfirmedPushRegistrationBefore()
    {
        return profileExtraTo.pushNotificationConfirmedTime > 0;
    }

    /// <summary>
    /// Returns true if the last time we asked the user for push notifcation (i.e immediately on login) the user pressed confirm.
    /// </summary>
    /// <returns></returns>
    public bool LastTimeWeAskedUserConfirmedPushRegistration()
    {
        // True only when a confirm time exists and is later than the dismiss time. Confirm 500
        // with dismiss 300 gives true, dismiss 700 gives false, and equal times give false.
        return (profileExtraTo.pushNotificationConfirmedTime > 0 && profileExtraTo.pushNotificationConfirmedTime > profileExtraTo.pushNotificationDismissedTime);
    }

    public void ClearPushNotification()
    {
        profileExtraTo.pushNotificationConfirmedTime = 0;
        profileExtraTo.pushNotificationDismissedTime = 0;
        SendPushNotificationTimes();
    }

    /// <summary>
    /// Returns the last entry in factionConfigs that differs from the player's faction, or null
    /// when the player has no faction or no entry differs.
    /// </summary>
    public FactionConfig GetOppositeFactionConfig()
    {
        FactionConfig faction = null;

        if (Faction != null)
        {
            foreach (var f in Config.Shared.factionConfigs)
            {
                if (f != Faction.Faction)
                {
                    faction = f;
                }
            }
        }

        return faction;
    }

    public FactionConfig GetFactionConfig()
    {
        if (Faction != null)
        {
            return Faction.Faction;
        }

        return null;
    }

    /// <summary>
    /// Falls back to the literal UNKNOWN when the faction or its config is missing.
    /// </summary>
    public string GetFactionId()
    {
        if (Faction != null && Faction.Faction != null)
        {
            return Faction.Faction.id;
        }
        else
        {
            return "UNKNOWN";
        }
    }

    #region ISessionManaged Implementation

    /// <summary>
    /// Only raises a flag, so several calls before the next Update send a single command carrying
    /// the switches as they stand then.
    /// </summary>
    public override void SendSwitches()
    {
        sendSwitches = true;
    }

    public void Update()
    {
        TrySendSwitches();
    }

    public void Dispose()
    {
        DisposeComponents();
    }

    #endregion

    /// <summary>
    /// The flag is cleared after enqueuing, so any later SendSwitches call triggers another send on
    /// the next Update.
    /// </summary>
    private void TrySendSwitches()
    {
        if (sendSwitches)
        {
            comms.UpdateSwitchesCommand.CreateAndEnqueue(profileExtraTo.switches);
            sendSwitches = false;
        }
    }
    private bool sendSwitches;
}

/*
 * Starts campaign battles and rebuilds interrupted ones. StartCoroutine runs StartCampaignTask on
 * the session, which takes the player through optional troop selection, an optional battle-stone
 * payment and a stone-used dialog. After that, LoadCampaign enqueues the command and switches to
 * the battle scene. The queued command's Execute later marks the node started and sends its group
 * id, node id and battle setup. RestoreCampaign works on its own: it rebuilds a TileWorld from a
 * saved PlayerToAttackTO and, when recorded inputs exist, replays them tick by tick before
 * returning.
 */
using com.torvinex.wolf;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace comms
{
    public class StartCampaignCommand : WolfServiceCommand
    {
        /// <summary>
        /// Profile switch that turns off the troop selector.
        /// </summary>
        private const string SWITCH_ID_NO_TROOP_SELECT = "tutorial-noTroopSelect";

        /// <summary>
        /// Set by LoadCampaign before the command is enqueued; Execute reads it together with
        /// initialSetup.
        /// </summary>
        private PlayerCampaignNode campaignNode;

        private BattleSetupTO initialSetup;

        public StartCampaignCommand() : base()
        {
        }

        protected override void Execute(WolfServiceReq req)
        {
            // Started is set while the request is being built, before any response arrives.
            this.campaignNode.Started = true;
            req.startCampaignBattle = new ReqStartCampaignBattle
                                          {
                                              campaignGroupId = this.campaignNode.Group.GroupTemplate.id,
                                              campaignNodeId = this.campaignNode.NodeTemplate.id,
                                              initialBattleSetup = this.initialSetup
                                          };
        }

        /// <summary>
        /// The task runs as a coroutine on the session object; callers can yield on the returned
        /// Coroutine to wait for the whole flow.
        /// </summary>
        public static Coroutine StartCoroutine(PlayerCampaignNode campaignNode)
        {
            var session = Session.Instance;

            return session.StartCoroutine(StartCampaignTask(campaignNode));
        }

        /// <summary>
        /// Order is troop selector, stone cost, battle setup, stone dialog, then load. If the
        /// selector is cancelled or the cost refused, nothing is sent.
        /// </summary>
        private static IEnumerator StartCampaignTask(PlayerCampaignNode campaignNode)
        {
            BattleSetupTroopSelector selector = null;
            bool showTroopSelection = true;
            // The selector is skipped if the profile has the switch, or if the node's level has a
            // non-empty troopList, because that list supplies the troops later.
            if (Session.HasProfile && Session.Instance.Profile.Info.HasSwitch(SWITCH_ID_NO_TROOP_SELECT))
            {
                showTroopSelection = false;
            }
            else if (campaignNode != null && campaignNode.NodeTemplate != null && campaignNode.NodeTemplate.campaignLevel != null && campaignNode.NodeTemplate.campaignLevel.troopList != null && campaignNode.NodeTemplate.campaignLevel.troopList.Length > 0)
            {
                showTroopSelection = false;
            }
            
            WolfConfig wolfConfig = Config.Shared;
            com.torvinex.wolf.config.Resource resource = null;
            // A missing featureFlags object counts as battle stones enabled. Otherwise no cost
            // is passed to the selector or asked.
            if ((wolfConfig.featureFlags == null || wolfConfig.featureFlags.battleStones) && campaignNode != null && campaignNode.Group != null && campaignNode.Group.GroupTemplate != null)
            {
                // The group's battleCost is both shown in the selector and charged below.
                resource = campaignNode.Group.GroupTemplate.battleCost;
            }
            if (showTroopSelection)
            {
                int power = 0;
                if (campaignNode != null && campaignNode.NodeTemplate != null)
                {
                    power = campaignNode.NodeTemplate.difficultyPower;
                }
                // Passes the cost and the node's difficulty power to the selector, with 0 when
                // there is no node template.
                selector = BattleSetupTroopSelector.Show(null, null, resource, power, null);
            }
            if (selector != null)
            {
                // Polls once per frame until the selector closes; an unconfirmed selector ends the
                // task with nothing sent.
                while (selector != null && !selector.IsClosed)
                {
                    yield return null;
                }
                if (!selector.Confirmed)
                {
                    yield break;
                }
            }
            if (ConfigUtils.HasCost(resource))
            {
                // IDontCare serves as "pending" here. The Requirements.Act callback sets True or
                // False, and the loop waits frame by frame until that happens. A failed payment
                // ends the task.
                var paid = BooleanOrDontCare.IDontCare;
                Requirements.Act(resource, result => paid = result.Success ? BooleanOrDontCare.True : BooleanOrDontCare.False);
                while (paid == BooleanOrDontCare.IDontCare)
                {
                    yield return null;
                }
                if (paid == BooleanOrDontCare.False)
                {
                    yield break;
                }
            }
            BattleSetupTO setup = null;
            if (Session.HasProfile)
            {
                UserProfile profile = Session.Instance.Profile;
                PlayerTroops troops = Session.Instance.Profile.Troops;
                // The setup starts from the profile's squads. Troops from the level's troopList
                // replace the squad troop array only if at least one path resolves to a template.
                // For example, three paths with one unresolved give an array of two.
                setup = profile.Squads.CreateBattleSetupTO();
                List<BattleTroopTO> troopsTO = new List<BattleTroopTO>();
                TroopUpgradePath[] troopList = campaignNode.NodeTemplate.campaignLevel.troopList ?? new TroopUpgradePath[0];
                for (int i = 0; i < troopList.Length; i++)
                {
                    TroopUpgradePath path = troopList[i];
                    if (path != null)
                    {
                        TroopTemplate template = troops.GetTemplateByUpgradePath(path);
                        if (template != null)
                        {
                            BattleTroopTO troopTO = new BattleTroopTO();
                            troopTO.troopConfigId = template.id;
                            // Each level troop gets an empty shuttle id and the player's own
                            // technique level for that template.
                            troopTO.shuttleId = string.Empty;
                            troopTO.techniqueLevel = troops.GetTechniqueLevelForTemplate(template);
                            Debug.Log(string.Concat(new object[]
                            {
                                template.id,
                                " ",
                                troopTO.techniqueLevel
                            }));
                            troopsTO.Add(troopTO);
                        }
                    }
                }
                if (troopsTO.Count > 0)
                {
                    setup.troops = troopsTO.ToArray();
                }
                // Empty string when there is no active combiner.
                setup.selectedCombinerLevelTemplateId = ((profile.Combiners.ActiveCombiner != null) ? profile.Combiners.ActiveCombinerLevelTemplate.id : string.Empty);
            }

            // Waits while the dialog reference tests true and has not finished, then loads.
            var stoneDialog = BattleStoneUsedDialog.Show();
            while (stoneDialog && !stoneDialog.HasFinished)
            {
                yield return null;
            }

            LoadCampaign(campaignNode, setup);
        }

        /// <summary>
        /// Enqueues the command first, then builds a world setup with paid false and no replay,
        /// reports analytics, and finally shows the battle transition and switches scenes.
        /// </summary>
        private static void LoadCampaign(PlayerCampaignNode campaignNode, BattleSetupTO initialBattleSetup)
        {
            StartCampaignCommand cmd = new StartCampaignCommand();
            cmd.campaignNode = campaignNode;
            cmd.initialSetup = initialBattleSetup;
            Session.Instance.Network.Enqueue(cmd);
            CampaignWorldSetup worldSetup = new CampaignWorldSetup(campaignNode.NodeTemplate.campaignLevel, campaignNode, false, null);
            // Any exception while collecting the event values only logs a warning, so the scene
            // switch still happens.
            try
            {
                Analytics.TrackEvent("pve.start", new Dictionary<string, string>
                {
                    {"transaction_id", null},
                    {"pv_defender_id", campaignNode.NodeTemplate.id},
                    {"pv_defender_alliance_id", null},
                    {"ig_currency_type_spend", ResourceType.COINS.ToString()},
                    {"ig_currency_quantity_spend", Config.Shared.battleConfig.battleCost.amount.ToString()},
                    {"ig_item_group", "battle"},
                    {"pv_node", campaignNode.NodeTemplate.id},
                    {"pv_max_squad_power", Session.Instance.Profile.Troops.GetMaxSquadPower().ToString()},
                    {"pv_selected_squad_power", Session.Instance.Profile.Squads.GetCurrentSquadPower().ToString()}
                });
            }
            catch (Exception)
            {
                Logger.WarnCh("Error reporting PVE_START event", new object[0]);
            }
            // The transition lock is handed to GoToWorldSetup along with the world setup.
            Transition.Lock battleTransition = Transition.Show(TransitionType.Battle);
            Session.Instance.Scenes.GoToWorldSetup(worldSetup, null, battleTransition);

        }

        /// <summary>
        /// Returns null when the player has no current node in the replay's campaign group.
        /// </summary>
        public static TileWorld RestoreCampaign(PlayerToAttackTO replay)
        {
            CampaignGroup campaignGroup = Config.Shared.GetCampaignGroupById(replay.campaignGroupId);
            PlayerCampaignGroup playerCampaign = Session.Instance.Profile.Campaign.FindGroup(campaignGroup, false);
            PlayerCampaignNode playerCampaignNode = ((playerCampaign != null) ? playerCampaign.GetCurrentNode() : null);
            if (playerCampaignNode != null)
            {
                // The replay's paid flag and the replay itself go into the setup; the world is
                // marked restored and skips the battle intro.
                CampaignWorldSetup worldSetup = new CampaignWorldSetup(playerCampaignNode.NodeTemplate.campaignLevel, playerCampaignNode, replay.paid, replay);
                worldSetup.IsRestoredBattle = true;
                worldSetup.BattleIntro = false;
                TileWorld recreatedWorld;
                if (replay.progress != null && replay.progress.inputs != null && replay.progress.inputs.Any())
                {
                    // Troops come from the replay rather than from the user.
                    worldSetup.GetTroopsFromUser = false;
                    recreatedWorld = new TileWorld(worldSetup);
                    recreatedWorld.BattleDirector.IsRestoring = true;
                    ReplayInputProvider replayInputProvider = new ReplayInputProvider();
                    replayInputProvider.PopulateFromTO(replay.progress.inputs);
                    recreatedWorld.AddWithoutHelpers(replayInputProvider);
                    IEnumerable<uint> source = from i in replay.progress.inputs select i.tickNumber;
                    // Starts ten ticks before the earliest input. A minimum tick of 25 gives 15.
                    // Math.Max stops the uint from wrapping, so a minimum of 4 gives 10 - 10 = 0.
                    recreatedWorld.TickNumber = Math.Max(10u, source.Min()) - 10u;
                    uint lastInputTickNumber = source.Max();
                    recreatedWorld.WorldSession.RecordInteractionLog("RESUMED {0}-{1}", new object[]
                    {
                        recreatedWorld.TickNumber,
                        lastInputTickNumber
                    });
                    recreatedWorld.Paused = false;
                    // Ticks synchronously with a fixed step until the tick passes the last input
                    // or the world pauses; IsRestoring is cleared after the loop.
                    while (recreatedWorld.TickNumber <= lastInputTickNumber && !recreatedWorld.Paused)
                    {
                        recreatedWorld.Tick(0.0996093750f);
                    }
                    recreatedWorld.BattleDirector.IsRestoring = false;
                }
                else
                {
                    // With no recorded inputs, the world is created fresh and nothing is replayed.
                    recreatedWorld = new TileWorld(worldSetup);
                    recreatedWorld.WorldSession.RecordInteractionLog("RESUMED", new object[0]);
                }
                return recreatedWorld;
            }
            return null;
        }
    }
}

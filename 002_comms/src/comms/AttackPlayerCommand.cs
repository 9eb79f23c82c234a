/*
 * Attacks another player in three subclasses (war nodes among them), from troop selection to
 * loading the battle world. GetAndFightCoroutine runs the whole flow. The player confirms troops
 * in the selector. Repeat searches within two seconds are dropped. The server request starts, then
 * the battle-stone cost is paid and a loading transition shows until the request finishes or goes
 * offline. The subclass hooks decide the cost, pull the target out of the response, adjust the
 * world setup and handle failure. The static helpers build a mocked battle for offline testing and
 * rebuild interrupted battles by replaying recorded inputs through a new TileWorld.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;
using UnityEngine;

namespace comms
{
	// Abstract base class for attacking a player, used for
	// 1 the dogeball game
	// 2 a war node fight
	// 3 an alliance-specific event battle

	internal abstract class AttackPlayerCommand : WolfServiceCommand
	{
		/// <summary>
		/// Shared by every instance and subclass; zero means no search has started yet, and any
		/// later value is the Time.time of the last started search.
		/// </summary>
		private static float lastSearchTime;

		protected AttackPlayerCommand()
		{
		}

		/// <summary>
		/// BattleStoneCost is read twice per run, once for the selector and once for payment; a
		/// null result, or one with zero amount, skips payment and the stone dialog.
		/// </summary>
		protected abstract Resource BattleStoneCost();
		protected abstract int RecommendedPower();

		protected abstract string GetBattleZoneId();

		protected abstract void PrepareWorldSetup(PVPWorldSetup setup);
		/// <summary>
		/// Returning null sends the coroutine to the failure path, where OnFailed receives the same
		/// result object.
		/// </summary>
		protected abstract PlayerToAttackTO GetPlayerToAttack(WolfServiceResult result);
		protected abstract void OnFailed(WolfServiceResult result);

		//|****************************** To link to world ********************************|
		protected IEnumerator GetAndFightCoroutine()
		{
			// A null selector skips the wait entirely, so the flow continues as if troops were
			// confirmed.
			var selector = BattleSetupTroopSelector.Show(null, null, BattleStoneCost(), RecommendedPower(), this);
			if (selector != null)
			{
				// Polled once per frame; the null check also ends the wait if the selector
				// reference becomes null.
				while (selector != null && !selector.IsClosed)
					yield return null;
				if (!selector.Confirmed)
					yield break; // user pressed 'cancel'
			}

			// ignore coroutine start if we're already doing a search
			if (lastSearchTime > 0 && Time.time - lastSearchTime < 2f)
			{
				Logger.WarnCh("UI", "Ignored FindPlayerToAttackPvPCommand.StartCoroutine because it was too soon.");
				yield break;
			}
			// Stamped before the request starts, so the two-second window counts from the start of
			// the search.
			lastSearchTime = Time.time;

			WolfServiceResult res = new WolfServiceResult();
			// The request runs in its own coroutine alongside payment and dialogs; res is only
			// polled later, once the transition is showing.
			Session.Instance.StartCoroutine(Execute(res));

			BattleStoneUsedDialog stoneDialog = null;

			var battleCost = BattleStoneCost();
			if (battleCost != null && battleCost.amount > 0)
			{
				// IDontCare marks the payment as still pending, because Requirements.Act reports
				// success or failure through its callback, possibly frames later.
				var resp = BooleanOrDontCare.IDontCare;
				Requirements.Act(battleCost, delegate(RequirementActionResult result)
				{
					if (result.Success)
					{
						Sound.PostEvent("button_battle");
						resp = BooleanOrDontCare.True;
					}
					else
					{
						resp = BooleanOrDontCare.False;
					}
				});

				while (resp == BooleanOrDontCare.IDontCare)
					yield return null;

				// Failed payment ends the run before any transition is shown, so there is nothing
				// to release.
				if (resp == BooleanOrDontCare.False)
					yield break;

				stoneDialog = BattleStoneUsedDialog.Show();

				// Uses the Unity object truth test, so a destroyed dialog also ends the wait.
				while (stoneDialog && !stoneDialog.HasFinished)
					yield return null;
			}
			var transition = Transition.Show(TransitionType.Battle);

			PreBattleScreen.Show();

			// The text appears after 3 s, and the progress bar then cycles from 0 to 1 every 3 s.
			// At 4.5 s the progress is (1.5 % 3) / 3 = 0.5; at 7.5 s it is (4.5 % 3) / 3 = 0.5
			// again.
			float waitedSeconds = 0;
			while (!res.Finished && !res.Offline)
			{
				waitedSeconds += Time.deltaTime;
				if (waitedSeconds > 3f)
				{
					// waiting warrants a text update
					Transition.SetText(Lang.Tran("loading-findbattle", "Looking for players..."));
					Transition.SetProgress((waitedSeconds - 3f) % 3f / 3f);
				}
				yield return null;
			}

			// Clears the search indicator before either the world loads or the failure handling
			// runs.
			Transition.SetProgress(-1);
			Transition.SetText(string.Empty);

			// Stays null on every failure path; null selects the failure branch below.
			BattleWorldSetup setup = null;
			if (!res.Offline)
			{
				var battle = GetPlayerToAttack(res);
				if (battle != null)
				{
					// Logged only when a target was returned, so res.Response is used here only
					// after GetPlayerToAttack found a target in it.
					Logger.LogCh("comms", "AttackPlayerCommand - " + res.Response.status);

					var myProfile = Session.Instance.Profile;
					var pvpSetup = PVPWorldSetup.Create(battle);
					setup = pvpSetup;
					PrepareWorldSetup(pvpSetup);

					var def = pvpSetup.Defender;

					// pv_node carries the attacker's battle streak. pv_defender_alliance_id is
					// null when the defender has no alliance. The spend quantity comes from the
					// shared battle config, not from BattleStoneCost.
					Dictionary<string, string> battleParameters = new Dictionary<string, string>
					{
						{"transaction_id", battle.battleId},
						{"pv_node", myProfile.Records.BattleStreak + ""},
						{"pv_battlezone", GetBattleZoneId()},
						{"pv_defender_id", def.Clide},
						{"defender_troops", Analytics.GetDefenderTroopsStringFromPlayerTO(battle.player)},
						{"pv_defender_alliance_id", def.Alliance == null ? null : def.Alliance.Id},
						{"ig_currency_type_spend", ResourceType.BattleStone + ""},
						{"ig_currency_quantity_spend", Config.Shared.battleConfig.battleCost.amount + ""},
						{"ig_item_group", "battle"},
						{"pv_max_squad_power", myProfile.Troops.GetMaxSquadPower() + ""},
						{"pv_selected_squad_power", myProfile.Squads.GetCurrentSquadPower() + ""},
					};
					Analytics.AddPointsEventParameters(battleParameters, pvpSetup);

					Analytics.TrackEvent("pvp.start", battleParameters);
				}
			}
			else if (DeviceSettings.MockedComms)
			{
				// Create artificial target
				setup = CreateDebugBattleSetup(Session.Instance.Profile, true);
#pragma warning disable 665
				// The offline mocked path uses the attacker's own profile as the defender; pvp is
				// true, so the cast yields a PVPWorldSetup.
				PrepareWorldSetup(setup as PVPWorldSetup);
#pragma warning restore 665
			}

			// Scene change or failure dialogs wait until the battle transition has finished fading
			// in.
			while (Transition.State == TranstionState.FadingIn)
				yield return null;

			if (setup != null)
			{
				yield return Session.Instance.Scenes.GoToWorldSetup(setup);
			}
			else
			{
				// On failure the stone dialog is closed explicitly. Offline takes precedence over
				// OnFailed, so a failed request that was offline never reaches the subclass hook.
				if (stoneDialog != null)
				{
					stoneDialog.Close();
				}
				if (res.Offline)
				{
					OnFailedDueToOffline();
				}
				else
				{
					OnFailed(res);
				}
			}

			// Reached on both the success and failure paths; earlier exits return before the
			// transition exists.
			transition.Release();
		}

		protected virtual void OnFailedDueToOffline()
		{
			OfflineUtils.ShowOfflineDialog();
		}

		/// <summary>
		/// The campaign level is looked up by the given name, or by the saved village name when
		/// level is null. Without a matching campaign, the defender layout is generated from the
		/// current player's world factory.
		/// </summary>
		public static BattleWorldSetup CreateDebugBattleSetup(PlayerProfile defenderProfile, bool pvp, string level = null)
		{
			var campaign = Config.Shared.GetCampaignLevelById(level == null? DeviceSettings.SavedVillageName : level);
			var defenderLayout = campaign == null? Session.Instance.Profile.World.Factory.PopulateLayoutTO() : campaign.layout;

			var attackerProfile = Session.Instance.Profile;

			// Create artificial target
			if (string.IsNullOrEmpty(defenderProfile.Name))
				defenderProfile.Name = NameGen.MakeName(false);
			// Player index 0 is the defender and 1 is the attacker; the list keeps that order.
			var def = new WorldPlayerInfo(0, defenderProfile);
			var my = new WorldPlayerInfo(1, attackerProfile);
			if (string.IsNullOrEmpty(my.Name))
				my.Name = Lang.Tran("myname-placeholder", "You");
			var players = new List<WorldPlayerInfo> { def, my };

			BattleWorldSetup setup;
			if (pvp)
				setup = new PVPWorldSetup(string.Empty, defenderLayout, 0, players, null);
			else
				setup = new BattleWorldSetup(defenderLayout, players);

			// Shuttle may be null, and troops are copied from the attacker only when it exists.
			if (setup.Shuttle != null)
				setup.Shuttle.UpdateTroops(attackerProfile);

			setup.CanUseDonatedTroops = true;
			attackerProfile.Squads.PopulateToBattleSetup(setup);
			attackerProfile.Combiners.PopulateToBattleSetup(setup);
			setup.Defender.Clide = "FAKE FAKE";

			// Loot per resource type is the sum of matching campaign entries. Example: loot Gold
			// 100, Gold 50 and Wood 20 gives Gold 150 and Wood 20. Without a campaign, the
			// defender profile's stock is used instead.
			foreach (ResourceTemplate resourceType in Config.Shared.resourceTemplates)
			{
				int resourceToDistribute = 0;

				if (campaign != null)
				{
					resourceToDistribute = campaign.loot.Sum(r => r.type == resourceType.type ? r.amount : 0);
					
					Logger.InfoCh("tileworld", "Loot (" + resourceType.type + ") in village: " + resourceToDistribute);
				}
				else
				{
					resourceToDistribute = defenderProfile.Resources.Get(resourceType.type);
				}

				setup.Raidable = ResourceDistributionUtils.CreateDistributedRaidable(setup.Layout, resourceType.type, resourceToDistribute, false);
			}

			if (campaign != null)
			{
				// Campaign triggers are appended to any triggers the setup already holds.
				ArrayUtils.AddToArray<WorldTrigger>(ref setup.Triggers, campaign.triggers);
			}

			return setup;
		}

		/// <summary>
		/// Rebuilds an interrupted player battle. Event battles take the battle zone from the event
		/// zone config's nested entry, other types look it up directly, and an empty zone id leaves
		/// the template null for PrepRewards.
		/// </summary>
		public static TileWorld RestorePreviousFindPlayerToAttack(PlayerToAttackTO replay)
		{
			var setup = PVPWorldSetup.Create(replay);
			setup.IsRestoredBattle = true;
			setup.BattleIntro = false;
			
			BattleZoneTemplate battleZoneTemplate = null;
			
			if (!string.IsNullOrEmpty(replay.battleZoneId))
			{
				if (replay.battleType == BattleType.EventBattle)
				{
					var eventBZTemplate = Config.Shared.GetEventBattleZoneConfigById(replay.battleZoneId);
					if (eventBZTemplate != null)
					{
						battleZoneTemplate = eventBZTemplate.battleZoneConfig;
					}
				}
				else
				{
					battleZoneTemplate = Config.Shared.GetBattleZoneConfigById(replay.battleZoneId);
				}
			}
			
			PrepRewards(setup, battleZoneTemplate);
			return CreateRestoredWorld(replay, setup);
		}

		/// <summary>
		/// War replays skip PrepRewards; SetupWorldSetupForWar installs an empty reward set
		/// instead.
		/// </summary>
		public static TileWorld RestorePreviousWarNodeAttack(PlayerToAttackTO replay, WarNodeTO node)
		{
			var setup = PVPWorldSetup.Create(replay);
			setup.IsRestoredBattle = true;
			setup.BattleIntro = false;
			SetupWorldSetupForWar(setup, node);
			return CreateRestoredWorld(replay, setup);
		}

		/// <summary>
		/// Shared by restored and live war attacks. It replaces any existing rewards with a fresh
		/// BattleSetupRewards.
		/// </summary>
		protected static void SetupWorldSetupForWar(PVPWorldSetup setup, WarNodeTO node)
		{
			setup.IsWar = true;
			setup.ContestNodeId = node.nodeId;
			var rewards = new BattleSetupRewards();
			setup.Rewards = rewards;
			setup.CanHaveUpgradingState = false; // war is just not that important of an attack
		}


		/// <summary>
		/// With recorded inputs, the world is fast-forwarded by ticking through them. Otherwise a
		/// fresh world starts without ticking.
		/// </summary>
		private static TileWorld CreateRestoredWorld(PlayerToAttackTO replay, PVPWorldSetup setup)
		{
			TileWorld world;
			if (replay.progress != null && replay.progress.inputs != null && replay.progress.inputs.Any())
			{
				setup.GetTroopsFromUser = false; // don't bother setting up troops, they're going away
				world = new TileWorld(setup);

				world.BattleDirector.IsRestoring = true;

				var iprovider = new ReplayInputProvider();
				iprovider.PopulateFromTO(replay.progress.inputs);
				world.AddWithoutHelpers(iprovider);

				// Despite its name, mintick holds every recorded tick number; its Min and Max are
				// taken below.
				var mintick = replay.progress.inputs.Select(i => i.tickNumber);
				// Replay starts 10 ticks before the earliest input, clamped at zero without
				// unsigned underflow. An earliest tick of 25 gives 15; an earliest tick of 4 gives
				// max(10, 4) - 10 = 0.
				world.TickNumber = Math.Max(10u, mintick.Min()) - 10u;
				var maxtick = mintick.Max();
				world.WorldSession.RecordInteractionLog("RESUMED {0}-{1}", world.TickNumber, maxtick);
				world.Paused = false;
				// Ticks at fixed delta through the last input tick, stopping early if the world
				// pauses. IsRestoring stays true for the whole loop.
				while (world.TickNumber <= maxtick && !world.Paused)
				{
					world.Tick(Constants.WORLD_DELTA_TIME);
				}

				world.BattleDirector.IsRestoring = false;
			}
			else
			{
				world = new TileWorld(setup);
				world.WorldSession.RecordInteractionLog("RESUMED");
			}

			return world;
		}

		/// <summary>
		/// The zone may be null, as RestorePreviousFindPlayerToAttack passes when no template was
		/// found.
		/// </summary>
		protected static void PrepRewards(PVPWorldSetup setup, BattleZoneTemplate zone)
		{
			setup.AdvancePvpBattleStage = true;
			setup.PopulatePvPBattleRewards(zone);
		}
	}
}

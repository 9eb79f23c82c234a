/*
 * Finds an opponent and starts a battle for normal PvP or for a points event, building on
 * AttackPlayerCommand's find-and-fight coroutine. Execute describes the search, and
 * PrepareWorldSetup picks the battle-stone cost and queues the payment. The other overrides give
 * the base class the opponent, the failure dialog, the cost, the recommended power and the zone
 * id. For plain PvP the battle zone may be null, and the zone-based overrides then fall back to
 * defaults.
 */
using UnityEngine;

using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

namespace comms {
	internal class FindPlayerToAttackPvPCommand : AttackPlayerCommand {

		private BattleZoneTemplate battleZone;
		private BattleType type;

		public static Coroutine StartCoroutine (BattleZoneTemplate battleZone = null) {
			FindPlayerToAttackPvPCommand command = new FindPlayerToAttackPvPCommand ();
			command.battleZone = battleZone;
			command.type = BattleType.pvp;
			return Session.Instance.StartCoroutine (command.GetAndFightCoroutine ());
		}

		/// <summary>
		/// Point events use the event's battle zone config and mark the search as a pointEvent
		/// battle.
		/// </summary>
		public static Coroutine StartCoroutine (EventBattleZoneTemplate eventBattleZone)
		{
			FindPlayerToAttackPvPCommand command = new FindPlayerToAttackPvPCommand ();
			command.battleZone = eventBattleZone.battleZoneConfig;
			command.type = BattleType.pointEvent;
			return Session.Instance.StartCoroutine (command.GetAndFightCoroutine ());
		}

		protected override void Execute (WolfServiceReq req) {
			req.findPlayerToAttack = new ReqFindPlayerToAttack {
				battleStage = Session.Instance.Profile.Records.BattleStreak,
				battleType = type,
				clientFindTime  = ServerTime.Instance.GetCurrentTimeLong()
			};
			// Without a zone, no zone id is sent.
			if ( battleZone != null )
			{
				req.findPlayerToAttack.battleZoneId = battleZone.id;
			}

			// The squad setup is attached only when a profile exists; with no active combiner, an
			// empty template id is sent.
			if (Session.HasProfile) {
				req.findPlayerToAttack.battleSetup = Session.Instance.Profile.Squads.CreateBattleSetupTO ();
                CombinerLevelTemplate activeLevelTemplate = Session.Instance.Profile.Combiners.ActiveCombinerLevelTemplate;
                req.findPlayerToAttack.battleSetup.selectedCombinerLevelTemplateId = activeLevelTemplate == null ? string.Empty : activeLevelTemplate.id;
			}
		}

		protected override void PrepareWorldSetup (PVPWorldSetup setup) {
			AttackPlayerCommand.PrepRewards (setup, battleZone);
			// The cost comes from the setup's zone, otherwise from the global battle cost. When
			// the battleStones flag is off, the amount is zeroed; a null featureFlags leaves it as
			// it is.
			Resource cost = setup.battleZone == null ? Config.Shared.battleConfig.battleCost : setup.battleZone.battleCost;
			if (Config.Shared.featureFlags != null && !Config.Shared.featureFlags.battleStones) {
				cost.amount = 0;
			}
			// Both branches add one to a start stat and queue a payment; they differ only in the
			// stat name and the payment kind.
			if (type == BattleType.pointEvent) {
				PointEvent (setup.battleId, cost);
			} else {
				Pvp (setup.battleId, cost);
			}
		}

		private void PointEvent (string battleId, Resource cost) {
			Session.Instance.Profile.Stats.AddStat ("point-event-start", 1L);
			PayForBattleCommand.EnqueueForPointEvent (battleId, cost);
		}

		private void Pvp (string battleId, Resource cost) {
			Session.Instance.Profile.Stats.AddStat ("pvp-start", 1L);
			PayForBattleCommand.EnqueueForPvP (battleId, cost);
		}

		protected override PlayerToAttackTO GetPlayerToAttack(WolfServiceResult result)
		{
			// Returns null when the response or its findPlayerToAttack part is missing.
			if (result.Response != null && result.Response.findPlayerToAttack != null) {
				return result.Response.findPlayerToAttack.playerToAttack;
			}
			return null;
		}

		protected override void OnFailed(WolfServiceResult result)
		{
			var dialog = BasicDialog.Show( new BasicDialog.DialogData( "title-headline-2" )
			{
				Title = Lang.Tran ("findplayer-noplayer-title", "Multiplayer"),
				Headline = Lang.Tran ("findplayer-noplayer-headline", "Sorry!"),
				Body = Lang.Tran("findplayer-noplayer", "Sorry there is no one to attack.")
			});
			// Closing the no-opponent dialog sends the player back to the home world.
			dialog.Closed += (SABaseDialog d) => {
				Session.Instance.Scenes.GoToHomeWorld(null);
			};
		}

		protected override Resource BattleStoneCost()
		{
            // The cost is null when battle stones are turned off or when no zone is set.
            if ( Config.Shared.featureFlags != null && !Config.Shared.featureFlags.battleStones )
            {
                return null;
            }
			if (battleZone != null) {
				return battleZone.battleCost;
			}
			return null;
		}

		protected override int RecommendedPower ()
		{
			if (battleZone != null) {
				// Zone power is rounded to the nearest int, so 1234.6 becomes 1235; without a zone
				// the result is 0.
				return Mathf.RoundToInt(BattleZoneUtils.GetPower(battleZone));
			}
			return 0;
		}

		protected override string GetBattleZoneId ()
		{
			// Without a zone, the id is the literal "NA".
			if (battleZone != null) {
				return battleZone.id;
			}
			return "NA";
		}

	}
}

/*
 * Pays the cost of starting a battle. The PvP, points-event and war-node entry points each build a
 * request of their own battle type with the given battle id and cost. The campaign entry point
 * takes its cost and ids from a campaign node and queues nothing when battle stones are switched
 * off or there is no cost. Execute spends the cost locally, adds it to the request and records the
 * stone harvest time.
 */
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using com.torvinex.wolf.commands;

namespace comms {
	public class PayForBattleCommand : WolfServiceCommand {
		private ReqPayForBattle payForBattle;
		private Resource cost;

		public static void EnqueueForPvP(string battleId, Resource cost) {
			var sess = Session.Instance;
			var cmd = new PayForBattleCommand();
			cmd.payForBattle = new ReqPayForBattle{ battleType = BattleType.PVP, battleId = battleId };
			cmd.cost = cost;
			sess.Network.Enqueue(cmd);
		}

		public static void EnqueueForPointEvent(string battleId, Resource cost) {
			var sess = Session.Instance;
			var cmd = new PayForBattleCommand();
			cmd.payForBattle = new ReqPayForBattle{ battleType = BattleType.POINTS_EVENT, battleId = battleId };
			cmd.cost = cost;
			sess.Network.Enqueue(cmd);
		}

		public static void EnqueueForWarNode(string battleId, Resource cost) {
			var sess = Session.Instance;
			var cmd = new PayForBattleCommand();
			cmd.payForBattle = new ReqPayForBattle{ battleType = BattleType.WAR_NODE, battleId = battleId };
			cmd.cost = cost;
			sess.Network.Enqueue(cmd);
		}

		public static void EnqueueForCampaign( PlayerCampaignNode campaignNode ) {
			var cost = campaignNode.Group.GroupTemplate.battleCost;

			//don't enqueue if the player doesn't have to pay
			if (Config.Shared.featureFlags != null && !Config.Shared.featureFlags.battleStones) {
				return;
			}
			if (!ConfigUtils.HasCost( cost )) {
				return;
			}

			var sess = Session.Instance;
			var cmd = new PayForBattleCommand();
			cmd.payForBattle = new ReqPayForBattle{ battleType = BattleType.CAMPAIGN, campaignBattleInfo = new CampaignBattleInfoTO{ campaignGroupId = campaignNode.Group.GroupTemplate.id, campaignNodeId = campaignNode.NodeTemplate.id } };
			cmd.cost = campaignNode.Group.GroupTemplate.battleCost;
			sess.Network.Enqueue( cmd );
		}
		
		protected override void Execute(WolfServiceReq req) {
			var user = Session.Instance.Profile;
			req.payForBattle = payForBattle;

			// Without a cost, the request is still sent, but with no spendResource entry and no
			// local change.
			if (ConfigUtils.HasCost(cost)) {
				user.Resources.Spend(cost);
				ArrayUtils.AddToArray(ref req.payForBattle.spendResource, cost);
				// req.payForBattle is the same object as payForBattle, so the stone harvest time
				// set here goes out in the request. Reminders are invalidated because resources
				// just changed.
				payForBattle.stoneHarvestTime = user.profileExtraTo.stonesHarvestTime;
				Session.Instance.Reminders.Invalidate();
			}
		}
	}
}

/*
 * Starts a combiner level-up. Execute spends every cost of the target level from local resources,
 * sends the target level with its costs and a start time, and starts the local level-up at that
 * same time. A null combiner is ignored and nothing is queued.
 */
using UnityEngine;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;

namespace comms {
	public class LevelUpCombinerCommand : WolfServiceCommand {
		private CombinerIdentity combiner;
		private CombinerLevelTemplate nextCombinerLevel;

		public static void CreateAndEnqueue(CombinerIdentity combiner, CombinerLevelTemplate nextCombinerLevel) {
			if (combiner != null) {
				var cmd = new LevelUpCombinerCommand {
					combiner = combiner,
					nextCombinerLevel = nextCombinerLevel
				};
				Session.Instance.Network.Enqueue(cmd);
			}
		}

		protected override void Execute(WolfServiceReq req) {
			var now = ServerTime.Instance.GetCurrentTimeLong();
			var person = Session.Instance.Profile;
			// Resources are spent locally before the request is built, with no check here that
			// enough are available.
			foreach (var cost in nextCombinerLevel.costs) {
				person.Resources.Spend(cost.type, cost.amount);
			}

			req.levelUpCombiner = new ReqLevelUpCombiner {
				startTime = now,
				combinerId = combiner.id,
				upgradeToLevel = nextCombinerLevel.level,
				costs = nextCombinerLevel.costs
			};
			person.Combiners.StartLevelUp(combiner.id, now);
		}
	}
}

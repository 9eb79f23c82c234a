/*
 * Commands that change the local profile and report the change to the server: ranking up a
 * combiner, settling defences not yet reconciled and applying an elite stage's honour change. Each
 * one applies its effect locally while filling its own field on the WolfServiceReq.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace comms
{
	internal class RankUpCombinerCommand : WolfServiceCommand
	{
		private ICombiner combiner;

		private int upgradeToRank;

		private Resource[] costs;

		public RankUpCombinerCommand()
		{
		}

		/// <summary>
		/// The target rank is the current star rating plus one, so a 2-star combiner goes to 3, and
		/// its costs come from that rank's template.
		/// </summary>
		public static RankUpCombinerCommand CreateAndEnqueue(ICombiner combiner)
		{
			int starRating = combiner.GetStarRating() + 1;
			CombinerStarLevelTemplate starLevelTemplate = CombinerUtils.GetStarLevelTemplate(combiner.IdentityTemplate, starRating);
			RankUpCombinerCommand rankUpCombinerCommand = new RankUpCombinerCommand();
			rankUpCombinerCommand.combiner = combiner;
			rankUpCombinerCommand.costs = starLevelTemplate.costs;
			rankUpCombinerCommand.upgradeToRank = starRating;
			Session.Instance.Network.Enqueue(rankUpCombinerCommand);
			return rankUpCombinerCommand;
		}

		protected override void Execute(WolfServiceReq req)
		{
			// One timestamp serves as the request's startTime and the local StartRankUp time.
			long currentTimeLong = ServerTime.Instance.GetCurrentTimeLong();
			WolfServiceReq wolfServiceReq = req;
			ReqRankUpCombiner reqRankUpCombiner = new ReqRankUpCombiner()
			{
				combinerId = this.combiner.IdentityTemplate.id,
				costs = this.costs,
				startTime = currentTimeLong,
				upgradeToRank = this.upgradeToRank
			};
			wolfServiceReq.rankUpCombiner = reqRankUpCombiner;
			UserProfile profile = Session.Instance.Profile;
			Resource[] resourceArray = this.costs;
			// Each cost entry is spent separately by type and amount.
			for (int i = 0; i < resourceArray.Length; i++)
			{
				Resource resource = resourceArray[i];
				profile.Resources.Spend(resource.type, resource.amount);
			}
			profile.Combiners.StartRankUp(this.combiner, currentTimeLong);
		}
	}

	public class ReconcileAttacksCommand : WolfServiceCommand
	{
		private UserProfile profile;

		public ReconcileAttacksCommand()
		{
		}

		public static void CreateAndEnqueue(UserProfile profile)
		{
			ReconcileAttacksCommand reconcileAttacksCommand = new ReconcileAttacksCommand();
			reconcileAttacksCommand.profile = profile;
			Session.Instance.Network.Enqueue(reconcileAttacksCommand);
		}

		protected override void Execute(WolfServiceReq req)
		{
			// Only defences not yet marked reconciled are settled, so running this again does not
			// double-apply them.
			IEnumerable<BattleResultTO> battleResultTOs = profile.Records.RecentDefences.FindAll((BattleResultTO to) => !to.reconciled);
			foreach (BattleResultTO battleResultTO in battleResultTOs)
			{
				if (battleResultTO.raided != null)
				{
					RaidedResourceTO[] resources = battleResultTO.raided.resources;
					for (int i = 0; i < resources.Length; i++)
					{
						RaidedResourceTO raidedResourceTO = resources[i];
						int held = profile.Resources.Get(raidedResourceTO.type);
						int raided = raidedResourceTO.storageAmount;
						// Resources are taken only up to what is held: holding 300 with 500 raided
						// spends 300; nothing is taken when either is 0.
						if (held > 0 && raided > 0)
						{
							int taken = Math.Min(held, raided);
							profile.Resources.Spend(raidedResourceTO.type, taken);
						}
					}
				}
				// The honour change is applied to every reconciled defence, raided or not.
				profile.Resources.Add(ResourceType.HONOUR, battleResultTO.defenderHonourChange);
				if (!battleResultTO.attackerWon)
				{
					profile.Stats.AddStat("defence-won", 1L);
				}
				battleResultTO.reconciled = true;
			}
			req.reconcileAttacks = new ReqReconcileAttacks();
			// The ids of all defences settled above are sent so the server can mark them too.
			ArrayUtils.AddToArray<string>(ref req.reconcileAttacks.battleIds, Enumerable.ToArray<string>(Enumerable.Select<BattleResultTO, string>(battleResultTOs, (BattleResultTO to) => to.battleId)));
		}
	}

	internal class ReconcileEliteStageCommand : WolfServiceCommand
	{
		private EliteModeStage previousStage;

		private EliteModeStage currentStage;

		public ReconcileEliteStageCommand()
		{
		}

		public static void CreateAndEnqueue(EliteModeStage previousStage, EliteModeStage currentStage)
		{
			WolfNetwork network = Session.Instance.Network;
			ReconcileEliteStageCommand reconcileEliteStageCommand = new ReconcileEliteStageCommand();
			reconcileEliteStageCommand.previousStage = previousStage;
			reconcileEliteStageCommand.currentStage = currentStage;
			network.Enqueue(reconcileEliteStageCommand);
		}

		protected override void Execute(WolfServiceReq req)
		{
			UserProfile profile = Session.Instance.Profile;
			if (this.currentStage is EliteModeInProgress)
			{
				// Honour is adjusted by the previous stage's postHonourAdjust.
				profile.Resources.Add(ResourceType.HONOUR, this.previousStage.StageTemplate.postHonourAdjust);
			}
			else
			{
				profile.Resources.Add(ResourceType.HONOUR, this.previousStage.StageTemplate.postHonourAdjust);
			}
			req.reconcileEliteStage = new ReqReconcileEliteStage()
			{
				contestId = this.previousStage.ContestTemplate.id,
				stageId = this.previousStage.StageTemplate.id
			};
		}
	}
}

/*
 * Each command lets the player pay to end a wait early. It charges the in-memory profile, applies
 * the local result and fills its own slot on the outgoing WolfServiceReq so the server gets the
 * same change. Static helpers build a command with its captured values and put it on
 * Session.Instance.Network's queue; Execute runs later with the request to fill. The
 * alliance-project and troop-return commands keep their local effect in DoIt, so HandleMocked
 * applies the same change. Gem costs are either passed in or priced from remaining time through
 * TimeCost.GetCostForTime, and several commands also send an "ig.skip" analytics event.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace comms
{
	/// <summary>
	/// Skips the current player's donation cooldown on one alliance project, paying a resource
	/// given by the caller rather than one priced here.
	/// </summary>
	internal class PayToSkipAllianceProjectCooldownCommand : WolfServiceCommand
	{
		/// <summary>
		/// Deducted locally in DoIt and sent to the server as the request's spent value.
		/// </summary>
		private Resource paid;

		private string projectId;

		private int secsToFinish;

		public PayToSkipAllianceProjectCooldownCommand()
		{
		}

		/// <summary>
		/// Only the template's id is kept, and secsToFinish is forwarded as given. The returned
		/// command is already queued.
		/// </summary>
		public static PayToSkipAllianceProjectCooldownCommand CreateAndEnqueue(AllianceProjectTemplate template, Resource paid, int secsToFinish)
		{
			PayToSkipAllianceProjectCooldownCommand payToSkipAllianceProjectCooldownCommand = new PayToSkipAllianceProjectCooldownCommand();
			payToSkipAllianceProjectCooldownCommand.paid = paid;
			payToSkipAllianceProjectCooldownCommand.projectId = template.id;
			payToSkipAllianceProjectCooldownCommand.secsToFinish = secsToFinish;
			Session.Instance.Network.Enqueue(payToSkipAllianceProjectCooldownCommand);
			return payToSkipAllianceProjectCooldownCommand;
		}

		protected override void Execute(WolfServiceReq req)
		{
			// Local state changes before the request is filled, exactly as in HandleMocked, so
			// mocked and networked runs leave the profile the same.
			this.DoIt();
			WolfServiceReq wolfServiceReq = req;
			ReqPayToSkipProjectDonation reqPayToSkipProjectDonation = new ReqPayToSkipProjectDonation();
			reqPayToSkipProjectDonation.projectTemplateId = this.projectId;
			reqPayToSkipProjectDonation.spent = this.paid;
			reqPayToSkipProjectDonation.secsToFinish = this.secsToFinish;
			wolfServiceReq.payToSkipProjectDonation = reqPayToSkipProjectDonation;
		}

		internal override void HandleMocked()
		{
			this.DoIt();
		}

		private void DoIt()
		{
			UserProfile profile = Session.Instance.Profile;
			// The charge happens before the lookup below, so it is deducted even if no matching
			// project or donation is found.
			profile.Resources.Spend(this.paid);
			// Matches on the template id; Find gives null when the alliance holds no state for
			// this project, and then nothing more changes.
			AllianceProjectStatus projectStatus = profile.Alliance.Projects.States.Find((AllianceProjectStatus s) => s.Template.id == this.projectId);
			if (projectStatus != null)
			{
				// Picks the donation whose clide equals the profile's Clide; setting its
				// cooldownTimestamp to 0 clears the stored cooldown time for this player only.
				AllianceProjectDonationTO allianceProjectDonationTO = projectStatus.Donations.Find((AllianceProjectDonationTO d) => d.clide == profile.Clide);
				if (allianceProjectDonationTO != null)
				{
					allianceProjectDonationTO.cooldownTimestamp = 0L;
				}
			}
		}
	}

	/// <summary>
	/// Pays gems to finish a building's current work. Execute charges, applies any upgrade rewards
	/// and tracks the skip; the work itself is finished in DoPostExecute, which is queued at the
	/// end of Execute.
	/// </summary>
	public class PayToSkipBuildingWorkCommand : BaseFinishBuildingCommand
	{
		private string trackingTransactionId;

		public PayToSkipBuildingWorkCommand()
		{
		}

		/// <summary>
		/// The optional trackingTransactionId only reaches analytics, and only when it is not null
		/// or empty.
		/// </summary>
		public PayToSkipBuildingWorkCommand(EntityBuilding building, string trackingTransactionId = null)
		{
			this.building = building;
			this.trackingTransactionId = trackingTransactionId;
		}

		/// <summary>
		/// The building is finished first and only then are the session context and reminders
		/// invalidated, so anything read from them afterwards sees the finished building.
		/// </summary>
		protected override void DoPostExecute()
		{
			this.building.FinishWork();
			Session.Instance.Context.InvalidateContext();
			Session.Instance.Reminders.Invalidate();
		}

		/// <summary>
		/// Returns false and queues nothing when there is no building or it has no work in
		/// progress; returns true once queued.
		/// </summary>
		public override bool Enqueue()
		{
			if (this.building == null || !this.building.WorkInProgress)
			{
				return false;
			}
			Session.Instance.Network.Enqueue(this);
			return true;
		}

		protected override void Execute(WolfServiceReq req)
		{
			// Quests are told before any profile change in this method.
			Session.Instance.Quests.PreStateChange();
			UserProfile profile = Session.Instance.Profile;
			// Cost and remaining time are read before Spend and before the work is finished, so
			// both describe the building as it still is.
			int skipWorkCost = this.building.GetSkipWorkCost();
			TimeSpan timeRemainingToFinish = this.building.GetTimeRemainingToFinish();
			profile.Resources.Spend(ResourceType.GEMS, skipWorkCost);
			// A building being removed gets a null target: the request carries a null template id,
			// no rewards are applied and the analytics group becomes "removeObstacle".
			BuildingTemplate upgradeTarget = (this.building.BeingRemoved ? null : this.building.UpgradeTarget);
			WolfServiceReq wolfServiceReq = req;
			ReqPayToSkipBuilding reqPayToSkipBuilding = new ReqPayToSkipBuilding()
			{
				buildingId = this.building.Entity.Id,
				upgradeTargetTemplateId = (upgradeTarget != null ? upgradeTarget.id : null)
			};
			Resource resource = new Resource();
			resource.amount = skipWorkCost;
			resource.type = ResourceType.GEMS;
			reqPayToSkipBuilding.spent = resource;
			// Remaining time goes to the server in milliseconds: 90.5 s becomes 90500.
			reqPayToSkipBuilding.timeRemaining = Convert.ToInt64(timeRemainingToFinish.TotalSeconds * 1000);
			wolfServiceReq.payToSkipBuilding = reqPayToSkipBuilding;
			// Sums xp from PlayerXPReward entries only, e.g. rewards of 50 xp, 25 xp and some gold
			// give 75; the total is recorded for display against this building even when it is 0.
			int earnedXp = 0;
			if (upgradeTarget != null && upgradeTarget.upgradeRewards.Length > 0)
			{
				// The dialog is queued without a claim step, because each reward is applied to the
				// profile directly in the loop below.
				RewardDialog.EnqueueNoClaim(upgradeTarget.upgradeRewards, upgradeTarget.id, RewardSourceType.BUILDING_UPGRADE, false);
				BaseReward[] baseRewardArray = upgradeTarget.upgradeRewards;
				for (int i = 0; i < baseRewardArray.Length; i++)
				{
					BaseReward baseReward = baseRewardArray[i];
					// Each reward is both appended to the request's rewards array and applied to
					// the profile's records, so client and server list the same rewards.
					ArrayUtils.AddToArray<BaseReward>(ref req.payToSkipBuilding.rewards, baseReward);
					Session.Instance.Profile.Records.ApplyReward(baseReward, Session.Instance.Profile.Inventory);
					if (!(baseReward is PlayerXPReward))
					{
						continue;
					}
					earnedXp += ((PlayerXPReward)baseReward).xp;
				}
			}
			if (profile != null && profile.Resources != null)
			{
				profile.Resources.RecordEarnedXpForDisplay(earnedXp, this.building);
			}
			BuildingTemplate templateAsBuilding = this.building.TemplateAsBuilding;
			// Here progress is in whole seconds, unlike the milliseconds in the request:
			// Convert.ToInt64 rounds halves to even, so 90.5 s is sent as "90".
			Dictionary<string, string> strs = new Dictionary<string, string>()
			{
				{ "ig_item", templateAsBuilding.id },
				{ "ig_item_quantity", "1" },
				{ "ig_currency_type_spend", ResourceType.GEMS.ToString() },
				{ "ig_currency_quantity_spend", skipWorkCost.ToString() },
				{ "ig_progress", Convert.ToInt64(timeRemainingToFinish.TotalSeconds).ToString() },
				{ "ig_item_group", (upgradeTarget != null ? "building" : "removeObstacle") }
			};
			if (!string.IsNullOrEmpty(this.trackingTransactionId))
			{
				strs.Add("transaction_id", this.trackingTransactionId);
			}
			Analytics.TrackEvent("ig.skip", strs);
			// Receives upgradeTarget, which is null for removals.
			FinishBuildingWorkCommand.AuxilliaryTrackEvents(upgradeTarget);
			// Must come last: it schedules DoPostExecute, which finishes the work only after the
			// request and rewards are in place.
			this.QueuePostExecute();
		}
	}

	public class PayToSkipContestCommand : WolfServiceCommand
	{
		private ContestStageBase contest;

		public PayToSkipContestCommand()
		{
		}

		protected override void Execute(WolfServiceReq req)
		{
			UserProfile profile = Session.Instance.Profile;
			// The price is recomputed from the contest's time to expire when the command runs, so
			// it can differ from the amount checked in TryAndEnqueue if time passed in between.
			int costForTime = TimeCost.GetCostForTime(this.contest.GetTimeToExpire());
			profile.Resources.Spend(ResourceType.GEMS, costForTime);
			WolfServiceReq wolfServiceReq = req;
			ReqPayToSkipContest reqPayToSkipContest = new ReqPayToSkipContest()
			{
				contestId = this.contest.Id
			};
			Resource resource = new Resource();
			resource.amount = costForTime;
			resource.type = ResourceType.GEMS;
			reqPayToSkipContest.spent = resource;
			wolfServiceReq.payToSkipContest = reqPayToSkipContest;
			// The contest is cleared locally by its template type after the request is filled.
			Session.Instance.Contests.ClearContest(this.contest.ContestTemplate.type);
		}

		/// <summary>
		/// Returns silently when no contest of this type exists or its Id is empty.
		/// Requirements.Act checks the gem price first; only on success is the command queued,
		/// otherwise only a log line is written.
		/// </summary>
		public static void TryAndEnqueue(ContestTemplate template)
		{
			ContestStageBase contestStageBase = Session.Instance.Contests.Get(template.type);
			if (contestStageBase == null || string.IsNullOrEmpty(contestStageBase.Id))
			{
				return;
			}
			int costForTime = TimeCost.GetCostForTime(contestStageBase.GetTimeToExpire());
			Requirements.Act(ConfigUtils.CreateResource(ResourceType.GEMS, costForTime), (RequirementActionResult result) => {
				if (result.Success)
				{
					PayToSkipContestCommand payToSkipContestCommand = new PayToSkipContestCommand();
					payToSkipContestCommand.contest = contestStageBase;
					Session.Instance.Network.Enqueue(payToSkipContestCommand);
					return;
				}
				Logger.InfoCh("UI", new object[] { "Failed requirements for PayToSkipContest" });
			});
		}
	}

	/// <summary>
	/// Pays to clear one troop's return time, with cost and skipped time both supplied by the
	/// caller.
	/// </summary>
	internal class PayToSkipTroopReturnTimeCommand : WolfServiceCommand
	{
		private Resource paid;

		private string troopId;

		private long timeToSkip;

		public PayToSkipTroopReturnTimeCommand()
		{
		}

		/// <summary>
		/// Nothing is priced here: cost and timeSkipped are sent exactly as given.
		/// </summary>
		public static PayToSkipTroopReturnTimeCommand CreateAndEnqueue(string troop, Resource cost, long timeSkipped)
		{
			PayToSkipTroopReturnTimeCommand payToSkipTroopReturnTimeCommand = new PayToSkipTroopReturnTimeCommand();
			payToSkipTroopReturnTimeCommand.paid = cost;
			payToSkipTroopReturnTimeCommand.troopId = troop;
			payToSkipTroopReturnTimeCommand.timeToSkip = timeSkipped;
			Session.Instance.Network.Enqueue(payToSkipTroopReturnTimeCommand);
			return payToSkipTroopReturnTimeCommand;
		}

		protected override void Execute(WolfServiceReq req)
		{
			this.DoIt();
			req.payToSkipTroopReturnTime = new ReqPayToSkipTroopReturnTime()
			{
				timeSkipped = this.timeToSkip,
				troopId = this.troopId,
				cost = this.paid
			};
			// Analytics is skipped when no cost was given; type and amount are turned into strings
			// by concatenation.
			if (this.paid != null)
			{
				Dictionary<string, string> strs = new Dictionary<string, string>()
				{
					{ "ig_item", this.troopId },
					{ "ig_currency_type_spend", string.Concat(string.Empty, this.paid.type) },
					{ "ig_currency_quantity_spend", string.Concat(string.Empty, this.paid.amount) },
					{ "ig_item_group", "troop|returntime" }
				};
				Analytics.TrackEvent("ig.skip", strs);
			}
		}

		internal override void HandleMocked()
		{
			this.DoIt();
		}

		private void DoIt()
		{
			UserProfile profile = Session.Instance.Profile;
			// If profile, troops or resources are missing, nothing is charged or cleared locally,
			// yet Execute still sends the request.
			if (profile != null && profile.Troops != null && profile.Resources != null)
			{
				profile.Resources.Spend(this.paid);
				profile.Troops.ClearTroopReturnTime(this.troopId);
			}
		}
	}

	/// <summary>
	/// Pays gems to unlock a combiner at once, pricing the time left until its scheduled unlock.
	/// </summary>
	public class PayToSkipUnlockCombinerCommand : WolfServiceCommand
	{
		private CombinerLevelTO combiner;

		public PayToSkipUnlockCombinerCommand()
		{
		}

		/// <summary>
		/// A null combiner queues nothing; unlike the other helpers, no command is returned.
		/// </summary>
		public static void CreateAndEnqueue(CombinerLevelTO combiner)
		{
			if (combiner != null)
			{
				WolfNetwork network = Session.Instance.Network;
				PayToSkipUnlockCombinerCommand payToSkipUnlockCombinerCommand = new PayToSkipUnlockCombinerCommand();
				payToSkipUnlockCombinerCommand.combiner = combiner;
				network.Enqueue(payToSkipUnlockCombinerCommand);
			}
		}

		protected override void Execute(WolfServiceReq req)
		{
			WolfServiceReq wolfServiceReq = req;
			ReqPayToSkipUnlockCombiner reqPayToSkipUnlockCombiner = new ReqPayToSkipUnlockCombiner()
			{
				combinerId = this.combiner.combinerId
			};
			wolfServiceReq.payToSkipUnlockCombiner = reqPayToSkipUnlockCombiner;
			// The current time is read once and used both for the price and for skipAtTime, so the
			// two agree.
			DateTime currentTime = ServerTime.Instance.GetCurrentTime();
			// willUnlockAtTime is a Unix timestamp; with unlock at 10:30 and now 10:00, a
			// 30-minute span is priced.
			int costForTime = TimeCost.GetCostForTime(DateUtils.UnixTimeStampToDateTime(this.combiner.willUnlockAtTime) - currentTime);
			UserProfile profile = Session.Instance.Profile;
			profile.Resources.Spend(ResourceType.GEMS, costForTime);
			Resource resource = new Resource();
			resource.type = ResourceType.GEMS;
			resource.amount = costForTime;
			// The millisecond skip time is stored in the request and the same value is passed to
			// CompleteUnlock, so client and server record one unlock time.
			req.payToSkipUnlockCombiner.skipAtTime = DateUtils.DateTimeToUnixMSTimestamp(currentTime);
			req.payToSkipUnlockCombiner.cost = resource;
			profile.Combiners.CompleteUnlock(this.combiner.combinerId, req.payToSkipUnlockCombiner.skipAtTime);
		}
	}

	/// <summary>
	/// Pays gems to finish a troop's upgrade stage, applies its upgrade rewards and reports troop
	/// ids from before and after the upgrade.
	/// </summary>
	public class PayToSkipUpgradeTroopStageCommand : WolfServiceCommand
	{
		private TroopLevelTO troopLevel;

		private TroopTemplate targetUpgrade;

		public PayToSkipUpgradeTroopStageCommand()
		{
		}

		protected override void Execute(WolfServiceReq req)
		{
			UserProfile profile = Session.Instance.Profile;
			WolfServiceReq wolfServiceReq = req;
			ReqPayToSkipTroopStage reqPayToSkipTroopStage = new ReqPayToSkipTroopStage()
			{
				troopIdBefore = this.troopLevel.troopId
			};
			wolfServiceReq.payToSkipTroopStage = reqPayToSkipTroopStage;
			DateTime currentTime = ServerTime.Instance.GetCurrentTime();
			// Priced from the upgrade's finish time minus the single current time also used for
			// skipAtTime.
			int costForTime = TimeCost.GetCostForTime(TroopUtils.GetUpgradingFinishTime(this.troopLevel) - currentTime);
			profile.Resources.Spend(ResourceType.GEMS, costForTime);
			Resource resource = new Resource();
			resource.type = ResourceType.GEMS;
			resource.amount = costForTime;
			req.payToSkipTroopStage.skipAtTime = DateUtils.DateTimeToUnixMSTimestamp(currentTime);
			req.payToSkipTroopStage.cost = resource;
			// Rewards are appended to the request and applied to records, then one dialog is
			// queued after the loop.
			if (this.targetUpgrade != null && this.targetUpgrade.upgradeRewards.Length > 0)
			{
				BaseReward[] baseRewardArray = this.targetUpgrade.upgradeRewards;
				for (int i = 0; i < baseRewardArray.Length; i++)
				{
					BaseReward baseReward = baseRewardArray[i];
					ArrayUtils.AddToArray<BaseReward>(ref req.payToSkipTroopStage.rewards, baseReward);
					Session.Instance.Profile.Records.ApplyReward(baseReward, Session.Instance.Profile.Inventory);
				}
				RewardDialog.EnqueueNoClaim(this.targetUpgrade.upgradeRewards, this.targetUpgrade.id, RewardSourceType.TROOP_UPGRADE, false);
			}
			profile.Troops.ApplyFinishUpgradeTroopStage(this.troopLevel);
			req.payToSkipTroopStage.troopIdAfter = this.troopLevel.troopId;
			Session.Instance.Reminders.Invalidate();
			Dictionary<string, string> strs = new Dictionary<string, string>()
			{
				{ "ig_item", this.troopLevel.troopId },
				{ "ig_item_quantity", "1" },
				{ "ig_currency_type_spend", ResourceType.GEMS.ToString() },
				{ "ig_currency_quantity_spend", string.Concat(string.Empty, costForTime) },
				{ "ig_item_group", "troop|upgrade" }
			};
			Analytics.TrackEvent("ig.skip", strs);
		}

		/// <summary>
		/// Without the ResearchLab feature the older upgraded-troop dialog is shown; with it,
		/// UpgradeTroopCompleteDialog is shown.
		/// </summary>
		private static void TryShowUpgradeScreen(TroopTemplate targetUpgrade)
		{
			if (!ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.ResearchLab))
			{
				UpgradedTroopDialog.ShowForTroop(targetUpgrade);
				return;
			}
			UpgradeTroopCompleteDialog.Show(targetUpgrade, true);
		}

		/// <summary>
		/// Does nothing if the troop has no target template. The command is queued before any
		/// screen appears; while a TroopSelectView exists, the screen is deferred through the
		/// canvas queue, otherwise it opens at once.
		/// </summary>
		public static void StartSequence(TroopLevelTO troopLevel)
		{
			TroopTemplate targetTemplate = TroopUtils.GetTargetTemplate(troopLevel);
			if (targetTemplate == null)
			{
				return;
			}
			WolfNetwork network = Session.Instance.Network;
			PayToSkipUpgradeTroopStageCommand payToSkipUpgradeTroopStageCommand = new PayToSkipUpgradeTroopStageCommand();
			payToSkipUpgradeTroopStageCommand.troopLevel = troopLevel;
			payToSkipUpgradeTroopStageCommand.targetUpgrade = targetTemplate;
			network.Enqueue(payToSkipUpgradeTroopStageCommand);
			if (DialogBackgroundSceneView<TroopSelectView>.Instance != null)
			{
				Session.Instance.Queues.QueueCanvas((CanvasHud a) => PayToSkipUpgradeTroopStageCommand.TryShowUpgradeScreen(targetTemplate), null, SessionCallbackQueues.CanvasPriority.Standard);
				return;
			}
			PayToSkipUpgradeTroopStageCommand.TryShowUpgradeScreen(targetTemplate);
		}
	}
}

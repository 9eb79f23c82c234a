/*
 * Queues the start of a building upgrade, or the removal of an obstacle when no target template is
 * given, and then fills in the matching server request. CreateAndEnqueue checks the building and
 * queues the command. When the building can already finish its work, it also starts a
 * FinishBuildingWorkCommand sequence. Execute gathers the costs, starts the upgrade or removal
 * locally, spends the resources and logs one analytics event per cost entry. It then builds
 * ReqUpgradeBuilding and invalidates reminders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using comms;
using com.torvinex.wolf.config;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

namespace comms
{
	public class StartUpgradeBuildingCommand : WolfServiceCommand {
		private EntityBuilding building;
		private BuildingTemplate targetUpgrade;

		public StartUpgradeBuildingCommand() : base() {}

		public static void CreateAndEnqueue (EntityBuilding building, BuildingTemplate targetUpgrade = null) {
			if (building == null) {
				return;
			}

			// A null target means removal, so the building has to be a removable obstacle.
			if (targetUpgrade == null && (!building.IsRemovableObstacle())) {
				Logger.Error(LoggerTag.SERVER, "Trying to remove building where it is not removable: " + building.TemplateAsBuilding.id);
				return;
			}

			// A building can run only one piece of work at a time, so a second request is dropped
			// here.
			if (building.WorkInProgress) {
				Logger.Warn("Building already work in progress: " + building + " Cancelling upgrade action.");
				return;
			}

			StartUpgradeBuildingCommand cmd = new StartUpgradeBuildingCommand();
			cmd.building = building;
			cmd.targetUpgrade = targetUpgrade;

			Session.Instance.Network.Enqueue(cmd);

			// This check runs after Enqueue, so the upgrade command is queued ahead of the finish
			// sequence.
			if (building.CanFinishWork()) {
				FinishBuildingWorkCommand command = new FinishBuildingWorkCommand(building);
				command.StartSequence();
			}

		}

		protected override void Execute(WolfServiceReq req)
		{
			Session.Instance.Quests.PreStateChange();
			List<Resource> fullCosts = new List<Resource>();
			List<Resource> costs = new List<Resource>();
			// Costs come from the target template for an upgrade and from the building's own
			// template for a removal.
			if (targetUpgrade != null)
			{
				fullCosts.AddRange(targetUpgrade.costs);
				costs.AddRange(targetUpgrade.costs);
			}
			else
			{
				fullCosts.AddRange(building.Template.costs);
				costs.AddRange(building.Template.costs);
			}

			if (targetUpgrade != null)
			{
				building.StartUpgrade(targetUpgrade);
			}
			else
			{
				building.StartRemove();
			}

			// fetch profile to spend resources.
			UserProfile profile = Session.Instance.Profile;
			profile.Resources.Spend(fullCosts);

			String analyticsId = targetUpgrade == null ? building.TemplateAsBuilding.id : targetUpgrade.id;
			// Only the first cost entry reports an item quantity of 1. For three costs, i = 0, 1,
			// 2 gives Max(1,0)=1, Max(0,0)=0 and Max(-1,0)=0.
			for (int i = 0; i < fullCosts.Count; ++i)
			{
				Resource res = fullCosts[i];
				Analytics.TrackEvent("ig.buy", new Dictionary<string, string>()
				{
					{"ig_item", analyticsId},
					{"ig_item_quantity", UnityEngine.Mathf.Max(1 - i, 0).ToString()},
					{"ig_currency_type_spend", res.type.ToString()},
					{"ig_currency_quantity_spend", res.amount.ToString()},
					{"ig_item_group", targetUpgrade == null ? "removeObstacle" : "building"}
				});
			}

			// The request reads building.WorkStartTime only after StartUpgrade or StartRemove has
			// run. A removal sends a null upgradeTargetTemplateId.
			req.upgradeBuilding = new ReqUpgradeBuilding() {
				buildingId = building.Entity.Id,
				startTime = DateUtils.DateTimeToUnixMSTimestamp(building.WorkStartTime),
				upgradeTargetTemplateId = targetUpgrade == null ? null : targetUpgrade.id
			};
			ArrayUtils.AddToArray<Resource>(ref req.upgradeBuilding.costs, costs);

			//send update command for reminders
			Session.Instance.Reminders.Invalidate();
		}
	}
}

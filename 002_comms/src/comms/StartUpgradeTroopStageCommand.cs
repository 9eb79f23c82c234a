using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;
using comms;

namespace comms
{
	public class StartUpgradeTroopStageCommand : WolfServiceCommand
	{
		private TroopTemplate sourceTroopTemplate;
		private TroopTemplate targetTroopTemplate;
		private int slotIndex;

		public StartUpgradeTroopStageCommand() : base()
		{
		}

		/// <summary>
		/// Targets the next level on the source's upgrade path; if there is none, nothing is sent.
		/// slotIndex must be within the slot list. A null (still locked) slot or a slot holding a
		/// troopId fails the check.
		/// </summary>
		public static void CreateAndEnqueue(TroopTemplate sourceTroopTemplate, int slotIndex)
		{
			TroopTemplate target = TroopUtils.GetTroopLevel(sourceTroopTemplate.troopUpgradePath, sourceTroopTemplate.level + 1);
			if (target == null)
			{
				return;
			}

			UserProfile profile = Session.Instance.Profile;
			var workshopSlots = profile.Troops.GetUpgradeSlots();
			WorkshopSlotTO slot = workshopSlots[slotIndex];
			if (slot == null || !string.IsNullOrEmpty(slot.troopId))
			{
				Logger.Warn("Slot " + slotIndex + "(" + slot + ") cannot upgrade: " + sourceTroopTemplate);
				return;
			}

			WolfNetwork net = Session.Instance.Network;
			StartUpgradeTroopStageCommand cmd = new StartUpgradeTroopStageCommand();
			cmd.sourceTroopTemplate = sourceTroopTemplate;
			cmd.targetTroopTemplate = target;
			cmd.slotIndex = slotIndex;
			net.Enqueue(cmd);
		}

		protected override void Execute(WolfServiceReq req)
		{
			Session.Instance.Quests.PreStateChange();
			// fetch profile to spend resources.
			UserProfile profile = Session.Instance.Profile;
			profile.Resources.Spend(targetTroopTemplate.costs);

			// One timestamp feeds both the request and the local apply, so both carry the same
			// start time.
			DateTime lastActionTime = ServerTime.Instance.GetCurrentTime();

			req.upgradeTroopStage = new ReqUpgradeTroopStage() { startTime = DateUtils.DateTimeToUnixMSTimestamp(lastActionTime), slotIndex=slotIndex, troopId = sourceTroopTemplate.id};

			profile.Troops.ApplyStartUpgradeTroopStage(slotIndex, sourceTroopTemplate, targetTroopTemplate, lastActionTime);

			//send update command for reminders
			Session.Instance.Reminders.Invalidate();

			foreach (Resource resource in targetTroopTemplate.costs)
			{
				// Null cost entries are skipped only for analytics; Spend above still gets the
				// whole list.
				if (resource != null)
				{
					Dictionary<string, string> m = new Dictionary<string, string>();
					m.Add("ig_item", targetTroopTemplate.id);
					m.Add("ig_currency_type_spend", "" + resource.type);
					m.Add("ig_currency_quantity_spend", "" + resource.amount);
					m.Add("ig_item_group", "troop|upgrade");

					Analytics.TrackEvent("ig.buy", m);
				}
			}
		}
	}
}

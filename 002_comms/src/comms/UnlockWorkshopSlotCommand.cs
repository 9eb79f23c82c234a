/*
 * Unlocks a workshop upgrade slot and spends the configured price for that slot index. Execute
 * counts the non-null slots before and after Apply so the server gets both counts. HandleMocked
 * runs only Apply and builds no request.
 */
using System;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using comms;
using System.Linq;

namespace comms
{
	class UnlockWorkshopSlotCommand : WolfServiceCommand
	{
		private int slotIndex;

		public UnlockWorkshopSlotCommand() : base()
		{
		}

		public static void CreateAndEnqueue(int slotIndex)
		{
			WolfNetwork net = Session.Instance.Network;
			UnlockWorkshopSlotCommand cmd = new UnlockWorkshopSlotCommand();
			cmd.slotIndex = slotIndex;
			net.Enqueue(cmd);
		}

		internal override void HandleMocked()
		{
			Apply();
		}

		protected override void Execute(WolfServiceReq req)
		{
			var slots = Session.Instance.Profile.Troops.GetUpgradeSlots();
			req.unlockWorkshopSlot = new ReqUnlockWorkshopSlot() {
				slotsBefore = slots.Count(slot => slot != null)
			};

			Apply();
			// With two unlocked slots beforehand, the request carries slotsBefore = 2 and, once
			// Apply succeeds, slotsAfter = 3.
			req.unlockWorkshopSlot.slotsAfter = slots.Count(slot => slot != null); // Apply should increase the available number of slots
		}

		private void Apply()
		{
			UserProfile profile = Session.Instance.Profile;
			PlayerTroops playerTroops = profile.Troops;

			playerTroops.ApplyUnlockSlot(slotIndex);
			// The cost is looked up by the same slotIndex in Config.Globals.workshopSlots, so the
			// index has to be valid there as well.
			Resource globals = Config.Globals.workshopSlots[slotIndex];
			profile.Resources.Spend(globals);
		}
	}
}

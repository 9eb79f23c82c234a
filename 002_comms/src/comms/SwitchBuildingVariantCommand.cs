/*
 * Changes a building's visual variant: Enqueue queues the command, and Execute writes the request
 * and then sets the variant on the local entity.
 */
using comms;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;
using UnityEngine;

namespace comms
{
	public class SwitchBuildingVariantCommand : WolfServiceCommand {
		private EntityBuilding building;
		private string variant;

		public SwitchBuildingVariantCommand() : base() {}

		/// <summary>
		/// Always returns true, because nothing here can fail before queueing.
		/// </summary>
		public static bool Enqueue (EntityBuilding building, string variant) {
			SwitchBuildingVariantCommand command = new SwitchBuildingVariantCommand();
			command.building = building;
			command.variant = variant;

			Session.Instance.Network.Enqueue(command);
			return true;
		}

		protected override void Execute(WolfServiceReq req)
		{
			// When the building or its entity is gone, no request is filled and the local variant
			// stays unchanged.
			if (building == null || building.Entity == null) {
				return;
			}

			req.switchBuildingVariant = new ReqSwitchBuildingVariant() {
				buildingId = building.Entity.Id,
				variantId = variant
			};
			req.type = ReqRepType.SWITCH_BUILDING_VARIANT;

			building.Entity.VariantName = variant;
		}
	}
}

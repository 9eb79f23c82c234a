using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

namespace comms
{
	public class ChargeBuildingCommand : WolfServiceCommand
	{
		private EntityBuildingCharges buildingCharges;

		public ChargeBuildingCommand()
		{
		}

		public static void TryAndEnqueue(EntityBuildingCharges buildingCharges)
		{
			if (buildingCharges == null)
				return;
			
			BuildingCharge charge = buildingCharges.GetNextChargable();
			
			if (charge == null)
				return;
			
			// The cost check happens before queuing; the command itself spends the costs again
			// from the profile when it executes.
			Requirements.Act(charge.costs.GetEnumerator(), delegate(RequirementActionResult result)
			{
				if (result.Success)
				{
					var command = new ChargeBuildingCommand { buildingCharges = buildingCharges, };
					Session.Instance.Network.Enqueue(command);
				}
				else
				{
					Logger.InfoCh("UI", "Failed requirements for ChargeBuildingCommand");
				}
			});
		}

		protected override void Execute(WolfServiceReq req)
		{
			// Quest state is snapshotted before resources and charges change.
			Session.Instance.Quests.PreStateChange();

			// The next chargeable charge is looked up again at execution time, so it can differ
			// from the one checked when queued.
			var charge = buildingCharges.GetNextChargable();
			
			if (charge == null)
				return;
			
			// spend needed
			UserProfile profile = Session.Instance.Profile;
			foreach (var cost in charge.costs)
			{
				profile.Resources.Spend(cost);
			}

			int newCharge;

			// Evaluate how the new starting time for the charges
			System.DateTime newChargeTime;

			// Chaining from the current charge keeps time already accumulated: charged at 10:00
			// with a 3600 s duration, the new start is 11:00.
			if (charge == buildingCharges.GetCurrentCharge())
			{
				// Charging from an expiring charge, set the new start time for charges assuming same start time for
				// the new charge as the exhausted charge (accumulated chargeTime)
				newChargeTime = buildingCharges.ChargedTime.AddSeconds(buildingCharges.GetCurrentCharge().durationSeconds);
			}
			else 
			{
				// Charging from a charge that has NOT expired, set the new start time for charges from current time
				newChargeTime = ServerTime.Instance.GetCurrentTime();
			}
			// Charges never exceed the number defined on the building template.
			newCharge = System.Math.Min(buildingCharges.Charges + 1, buildingCharges.TemplateAsBuilding.charges.Length);
			buildingCharges.SetCharges(newCharge, newChargeTime, true);

			var request = new ReqChargeBuilding
			{
				buildingId = buildingCharges.Entity.Id,
				newCharge = buildingCharges.Charges,
				startTime = DateUtils.DateTimeToUnixMSTimestamp(buildingCharges.ChargedTime)
			};
			req.chargeBuilding = request;
			Session.Instance.Context.InvalidateContext();
		}
	}
}

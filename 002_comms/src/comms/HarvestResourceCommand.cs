/*
 * Collects a resource building's output. The static entry point queues the command. Execute then
 * works out the amount at the current server time, applies it locally to the entity, the player's
 * resources and the harvest stat, and fills the request with the same time and amount. It also
 * reports a collect analytics event.
 */
using System.Collections.Generic;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using UnityEngine;

namespace comms {
	public class HarvestResourceCommand : WolfServiceCommand {
		private ResourceHarvestEntity harvestable;

		public static void CreateAndEnqueue(ResourceHarvestEntity harvestable) {
			// A null entity is ignored and nothing is queued.
			if (harvestable == null) {
				return;
			}

			var cmd = new HarvestResourceCommand();
			cmd.harvestable = harvestable;
			Session.Instance.Network.Enqueue( cmd );
		}

		protected override void Execute(WolfServiceReq req) {
			// The time is read once and reused for the amount, the entity's Harvest call and the
			// request timestamp, so the local state and the request describe the same moment.
			var harvestTime = ServerTime.Instance.GetCurrentTime();
			var harvestAmount = harvestable.GetResourceAmountForTime(harvestTime, true);
			var resourceType = harvestable.ResourceType;
			Logger.InfoCh("comms", "Harvest resource: " + harvestAmount + " " + resourceType + " lastHarvestTime = " + DateUtils.DateTimeToUnixMSTimestamp(harvestable.lastHarvestTime) + " harvestAt: " + DateUtils.DateTimeToUnixMSTimestamp(harvestTime));
			harvestable.Harvest(harvestTime, harvestAmount);

			var user = Session.Instance.Profile;
			// If there is no profile, the entity is still marked harvested and the request is
			// still filled; only the local resource and stat updates are skipped, and an error is
			// logged.
			if (user != null) {
				var newAmount = user.Resources.Add(resourceType, harvestAmount);
				var resTempl = ConfigUtils.GetResourceTemplateByType(resourceType);
				if (resTempl != null && resTempl.harvestedStatId != null) {
					// Records the harvested amount, not the new total returned by Add.
					user.Stats.AddStat(resTempl.harvestedStatId.id, harvestAmount);
				}
			} else {
				Logger.ErrorCh("comms", ErrorCodes.HarvestResource, "Harvest resource command... entity owner's profile is null: " + harvestable);
			}

			var harvestedResources = new Resource{type = resourceType, amount = harvestAmount};
			
			req.harvestResource = new ReqHarvestResource {
				buildingId = harvestable.Entity.Id,
				harvestTime = DateUtils.DateTimeToUnixMSTimestamp(harvestTime),
				harvested = harvestedResources
			};


			// The analytics event uses the building's template id as the item and the resource
			// type as the currency.
			var eventName = "ig.collect";
			var attributes = new Dictionary<string, string> ();
			attributes.Add ("ig_item", ConfigUtils.GetId(harvestable.Entity.Template));
			attributes.Add ("ig_item_quantity", harvestAmount.ToString());
			attributes.Add ("ig_item_currency_type", resourceType.ToString());
			attributes.Add("ig_item_group", "resource");
			Analytics.TrackEvent(eventName, attributes);
		}
	}
}

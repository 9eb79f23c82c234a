/*
 * Grants stones that have recharged over time. TryCreateAndEnqueue counts the whole recharge
 * periods since the last stone harvest, limits that count to the free stone storage and queues a
 * command. Execute sends the count and both times, then applies the same values to the local
 * profile.
 */
using System.Collections.Generic;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using UnityEngine;

namespace comms {
	internal class HarvestStonesCommand : WolfServiceCommand {
		private int numStones;
		private long harvestToTime;
		private long harvestingAtTime;

		public static void TryCreateAndEnqueue() {
			var session = Session.Instance;
			if (!session.OnlineAndReady) {
				return;
			}

			var user = session.Profile;

			if (user == null || Config.Shared.globals == null) {
				return;
			}
			// This is the remaining room, cap minus current stones. When storage is already full,
			// nothing is queued.
			int stoneCap = user.Resources.GetCap(ResourceType.STONE, true) - user.Resources.Get(ResourceType.STONE);

			if (stoneCap <= 0) {
				return;
			}

			var currentTime = ServerTime.Instance.GetCurrentTimeLong();
			var lastStoneHarvestTime = user.profileExtraTo.stonesHarvestTime; 
			var timeSinceHarvest = currentTime - lastStoneHarvestTime;
			// The period is in milliseconds. For example, a 60-second recharge gives 60000; with
			// 150000 ms elapsed and enough room, two stones are harvestable.
			var harvestPeriod = Config.Shared.globals.stoneRechargeTimeSeconds * 1000u;

			if (timeSinceHarvest >= harvestPeriod) {
				var harvestableStones = Mathf.Min(stoneCap, (int) (timeSinceHarvest/harvestPeriod));

				// harvestToTime advances only by whole periods. In the example, it becomes the
				// last harvest time plus 120000, so the leftover 30000 ms counts toward the next
				// stone.
				var cmd = new HarvestStonesCommand() {
					numStones = harvestableStones,
					harvestToTime = lastStoneHarvestTime + ((long) harvestableStones*harvestPeriod),
                    harvestingAtTime = currentTime,
				};

				session.Network.Enqueue(cmd);
			}
		}

		protected override void Execute(WolfServiceReq req) {

			req.harvestStones = new ReqHarvestStones {
					harvested = numStones,
					harvestToTime = this.harvestToTime,
					harvestingAtTime = this.harvestingAtTime,
			};

			var profile = Session.Instance.Profile;

			profile.Resources.Add( ResourceType.STONE, numStones);
			// The stored time is harvestToTime, not the current time, so partial recharge progress
			// is kept.
			profile.profileExtraTo.stonesHarvestTime = harvestToTime;


			var eventName = "ig.collect";
			var attributes = new Dictionary<string, string> ();
			attributes.Add ("ig_item", ResourceType.STONE.ToString());
			attributes.Add ("ig_item_quantity", numStones.ToString());
			attributes.Add ("ig_item_currency_type", ResourceType.STONE.ToString());
			attributes.Add("ig_item_group", "resource");
			Analytics.TrackEvent(eventName, attributes);
		}
	}
}

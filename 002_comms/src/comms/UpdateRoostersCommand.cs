/*
 * Sends the player's rooster values as a list of id and value pairs. A null dictionary queues
 * nothing, and an empty one adds no entries. Execute also sets the request type explicitly.
 */
using com.torvinex.wolf.commands;
using comms;
using System.Collections.Generic;
using com.torvinex.wolf.model;
using UnityEngine;

namespace comms
{
	// update my roosters command
	class UpdateRoostersCommand : WolfServiceCommand
	{
		private Dictionary<string, int> roosters = null;

		public UpdateRoostersCommand() : base()
		{
			
		}

		public static void TryCreateAndEnqueue(Dictionary<string, int> roosters)
		{
			if (roosters != null)
			{
				WolfNetwork net = Session.Instance.Network;
				UpdateRoostersCommand cmd = new UpdateRoostersCommand();
				cmd.roosters = roosters;
				net.Enqueue(cmd);
			}
		}

		protected override void Execute(WolfServiceReq req)
		{
			ReqUpdateRoosters request = new ReqUpdateRoosters();

			// Each key/value pair becomes one RoosterDataTO appended to request.roosters. For
			// example, {"a":1,"b":2} yields two entries.
			foreach (var kvp in roosters)
			{
				RoosterDataTO entry = new RoosterDataTO();
				entry.roosterId = kvp.Key;
				entry.roosterValue = kvp.Value;
				ArrayUtils.AddToArray(ref request.roosters, entry);
			}

			req.updateRoosters = request;
			req.type = ReqRepType.UPDATE_ROOSTERS;
		}
	}
}

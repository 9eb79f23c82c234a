/*
 * Confirms the player's faction, optionally swapping to its rival, and applies the change locally
 * when the request is built.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;

namespace comms
{
	internal class ConfirmFactionCommand : WolfServiceCommand
	{
		private bool swap;

		/// <summary>
		/// Returns null without enqueuing when there is no profile or the player has no faction, so
		/// callers must check the result.
		/// </summary>
		public static ConfirmFactionCommand CreateAndEnqueue(FactionConfig faction)
		{
			if (!Session.HasProfile)
			{
				return null;
			}
			var profile = Session.Instance.Profile;
			var playerFaction = profile.Faction;
			if (!playerFaction.HasFaction())
			{
				Logger.Error(Contexts.Faction, "Cannot confirm faction, user has no faction");
				return null;
			}
			var command = new ConfirmFactionCommand();
			// A swap is requested whenever the chosen faction differs from the current one.
			command.swap = playerFaction.Faction != faction;
			Session.Instance.Network.Enqueue(command);
			return command;
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.confirmFaction = new ReqConfirmFaction
			{
				swap = swap
			};

			// Pseudo response
			var profile = Session.Instance.Profile;
			if (swap)
			{
				var playerFaction = profile.Faction;
				// A swap moves the player to the current faction's rival and replaces the troops
				// with that rival's seededTroops.
				playerFaction.SetFaction(playerFaction.Faction.rivalFaction);
				profile.Troops.SetNewTroops(playerFaction.Faction.seededTroops, true, TroopsIncrementReason.faction_reinstate);
			}
			// The confirmed switch is set in both the swap and the keep case.
			profile.Info.SetSwitch("faction-confirmed", true, false);
		}
	}
}

using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;

namespace comms
{
	/// <summary>
	/// The player picks their faction: it is theirs at once, with its seeded troops, and the server
	/// is told.
	/// </summary>
	public class SelectFactionCommand : WolfServiceCommand
	{
		private FactionConfig faction;

		public static void CreateAndEnqueue(FactionConfig faction)
		{
			SelectFactionCommand command = new SelectFactionCommand();
			command.faction = faction;
			Session.Instance.Network.Enqueue(command);
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.selectFaction = new ReqSelectFaction { factionId = faction.id };
			UserProfile profile = Session.Instance.Profile;
			profile.Faction.SetFaction(faction);
			profile.Troops.SetNewTroops(faction.seededTroops, false, TroopsIncrementReason.faction_reinstate);
		}
	}
}

/*
 * Assigns a troop to a troop-assignable building, or clears the assignment when troop is null.
 * Enqueue queues the command, and Execute sends the building's entity id and troop id, then
 * applies the assignment to the profile's troops and to the building. When the command is handled
 * offline, the building still receives the troop.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;

namespace comms
{
	public class AssignTroopToBuildingCommand : WolfServiceCommand
	{
		private TroopAssignableBuilding building;
		private TroopTemplate troop;

		/// <summary>
		/// Returns true in every case, because no step here can report a failure.
		/// </summary>
		public static bool Enqueue(TroopAssignableBuilding building, TroopTemplate troop = null)
		{
			AssignTroopToBuildingCommand command = new AssignTroopToBuildingCommand()
			{
				building = building,
				troop = troop,
			};
			Session.Instance.Network.Enqueue(command);
		    return true;
		}

		protected override void Execute(WolfServiceReq req)
		{

			string troopId = null;
			if( troop != null )
			{
				troopId = troop.id;
			}
	
			req.assignTroopToBuilding = new ReqAssignTroopToBuilding()
			{
				buildingId = building.Entity.Id,
				troopId = troopId,
			};
			req.type = ReqRepType.AssignTroopToBuildingReq;

			UserProfile profile = Session.Instance.Profile;
			// A missing profile or troop collection only skips that update; the building below is
			// still changed.
			if( profile != null )
			{
				PlayerTroops troops = profile.Troops;
				if( troops != null )
				{
					troops.AssignTroopToBuilding( troop, building );
				}
			}

			building.SetAssignedTroop( troop );
		}

		internal override void HandleOffline()
		{
			base.HandleOffline();
			if (building != null)
			{
				building.SetAssignedTroop( troop );
			}
		}
	}
}

using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;

namespace comms
{
	/// <summary>
	/// A new building is placed in the village: its cost is spent, its building starts, and the
	/// server is told its template, id and tile.
	/// </summary>
	public class StartBuildingCommand : WolfServiceCommand
	{
		private EntityBuilding building;
		private string templateId;
		private int buildingId;
		private int x;
		private int y;

		public static void CreateAndEnqueue(EntityBuilding building)
		{
			StartBuildingCommand command = new StartBuildingCommand();
			command.building = building;
			command.templateId = building.Template.id;
			command.buildingId = building.Entity.Id;
			command.x = building.Entity.Position.Tile.x;
			command.y = building.Entity.Position.Tile.y;
			Session.Instance.Network.Enqueue(command);
		}

		protected override void Execute(WolfServiceReq req)
		{
			Session.Instance.Quests.PreStateChange();
			building.StartBuild();
			Session.Instance.Profile.Resources.Spend(building.Template.costs);
			req.startBuilding = new ReqStartBuilding
			{
				templateId = templateId,
				buildingId = buildingId,
				x = x,
				y = y
			};
		}
	}
}

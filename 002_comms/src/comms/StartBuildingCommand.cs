using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;

namespace comms
{
	/// <summary>
	/// A new building is placed in the village: the server is told its template, id and tile.
	/// </summary>
	public class StartBuildingCommand : WolfServiceCommand
	{
		private string templateId;
		private int buildingId;
		private int x;
		private int y;

		public static void CreateAndEnqueue(EntityBuilding building)
		{
			StartBuildingCommand command = new StartBuildingCommand();
			command.templateId = building.Template.id;
			command.buildingId = building.Entity.Id;
			command.x = building.Entity.Position.Tile.x;
			command.y = building.Entity.Position.Tile.y;
			Session.Instance.Network.Enqueue(command);
		}

		protected override void Execute(WolfServiceReq req)
		{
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

using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// Drives around the village: over buildings when the vehicle form ignores them, along a path
/// around them otherwise.
/// </summary>
public class VehicleSubNavigationCanvas : VehicleSubNavigation
{
	private CanvasVehicleFormTemplate template;

	public void SetTemplate(CanvasVehicleFormTemplate template)
	{
		this.template = template;
	}

	public override void AppendTargetPosition(Vector3 position)
	{
		if (template == null || !template.ignoresBuildings)
		{
			Vector3 from = points.Count > 0 ? points[points.Count - 1] : entity.CenterPosition;
			TileMap tiles = entity.Tiles;
			TileContainer start = tiles.Get(from.x, from.y);
			TileContainer goal = tiles.GetBounded((int)position.x, (int)position.y);
			if (start != null && start != goal)
			{
				foreach (Vector2 point in PathFinder.FindPath(tiles, start, goal, new CanvasTroopPathFinderControls(entity)))
				{
					points.Add(new Vector3(point.x, point.y, entity.CenterPosition.z));
				}
			}
		}
		points.Add(position);
	}
}

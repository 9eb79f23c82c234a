/*
 * Builds a vehicle's waypoint list by path-finding across tiles to each requested position.
 */
using UnityEngine;

/// <summary>
/// Drives on the ground along a path around buildings and walls.
/// </summary>
public class VehicleSubNavigationPathed : VehicleSubNavigation
{
	public override void SetTargetPosition(Vector3 position)
	{
		points.Clear();
		AppendTargetPosition(position);
	}

	public override void AppendTargetPosition(Vector3 position)
	{
		// Legs chain: each new search starts from the last queued point, or from the vehicle when
		// none is queued.
		Vector3 from = points.Count > 0 ? points[points.Count - 1] : entity.CenterPosition;
		TileMap tiles = entity.Tiles;
		TileContainer start = tiles.Get(from.x, from.y);
		TileContainer goal = tiles.GetBounded((int)position.x, (int)position.y);
		// With no start tile, or with start and goal on the same tile, only the exact position is
		// added.
		if (start != null && start != goal)
		{
			foreach (Vector2 point in PathFinder.FindPath(tiles, start, goal, new CarPathFinderControls(entity, 0f)))
			{
				points.Add(new Vector3(point.x, point.y, entity.CenterPosition.z));
			}
		}
		points.Add(position);
	}
}
